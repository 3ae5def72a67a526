// Stand-in for Unity's UnityEngine.Events.UnityEvent: run-time listeners called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        // Run-time listeners are not serialized, so Instantiate does not copy them (as Unity).
        [NonSerialized]
        private List<UnityAction> m_Listeners;

        private List<UnityAction> listeners
        {
            get
            {
                if (m_Listeners == null)
                    m_Listeners = new List<UnityAction>();
                return m_Listeners;
            }
        }

        public void AddListener(UnityAction call)
        {
            if (call == null)
                throw new ArgumentNullException("call");
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        // Listeners added while this runs wait for the next Invoke; removed ones are still called this time (as Unity).
        public void Invoke()
        {
            UnityAction[] calls = listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
                calls[i]();
        }
    }
}
