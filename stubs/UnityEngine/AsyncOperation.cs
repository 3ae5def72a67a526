// Stand-in for Unity's UnityEngine.AsyncOperation: a scene load or unload that SceneManager finishes at the start of
// the next frame (isDone then true).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;
        private float m_Progress;
        private bool m_AllowSceneActivation = true;

        internal AsyncOperation()
        {
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        // As Unity: while false, a load waits at progress 0.9 and the operations queued after it wait too.
        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            set { m_AllowSceneActivation = value; }
        }

        // Not Unity's: called by SceneManager when the operation has been carried out or is held back.
        internal void SetProgress(float progress, bool done)
        {
            m_Progress = progress;
            m_IsDone = done;
        }
    }
}
