// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (the data of a pointer event).
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            pointerId = -1;
        }

        public int pointerId { get; set; }
    }
}
