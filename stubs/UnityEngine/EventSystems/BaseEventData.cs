// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData (the data of a UI event).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        // Accepts a null EventSystem: the host sends pointer events without one.
        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }
}
