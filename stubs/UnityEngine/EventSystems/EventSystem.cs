// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the current one; input is sent by the host.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        // The last enabled EventSystem (as Unity); null when there is none.
        public static EventSystem current
        {
            get { return s_Current != null ? s_Current : null; }
            set { s_Current = value; }
        }

        protected virtual void OnEnable()
        {
            s_Current = this;
        }

        protected virtual void OnDisable()
        {
            if (s_Current == this)
                s_Current = null;
        }
    }
}
