// Stand-in for Unity's UnityEngine.AsyncOperation: a scene load or unload that SceneManager finishes at the start of
// the next frame (isDone then true).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;

        internal AsyncOperation()
        {
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        // Not Unity's: called by SceneManager when the operation has been carried out.
        internal void SetDone()
        {
            m_IsDone = true;
        }
    }
}
