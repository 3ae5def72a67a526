// Stand-in for Unity's UnityEngine.Events.UnityEvent<T0>: run-time listeners called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0>
    {
        // Run-time listeners are not serialized, so Instantiate does not copy them (as Unity).
        [NonSerialized]
        private List<UnityAction<T0>> m_Listeners;

        private List<UnityAction<T0>> listeners
        {
            get
            {
                if (m_Listeners == null)
                    m_Listeners = new List<UnityAction<T0>>();
                return m_Listeners;
            }
        }

        public void AddListener(UnityAction<T0> call)
        {
            if (call == null)
                throw new ArgumentNullException("call");
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        // Listeners added while this runs wait for the next Invoke (as Unity).
        public void Invoke(T0 arg0)
        {
            UnityAction<T0>[] calls = listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
                calls[i](arg0);
        }
    }
}
