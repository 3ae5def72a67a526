// Stand-in for Unity's UnityEngine.MonoBehaviour: scripts, with their messages and coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Not Unity's: lifecycle bookkeeping of the frame loop.
        internal bool m_Awoken;
        internal bool m_Started;
        internal MessageTable m_Messages;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new System.NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineScheduler.Start(this, routine);
        }
    }
}
