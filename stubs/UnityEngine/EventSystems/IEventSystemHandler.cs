// Stand-in for Unity's UnityEngine.EventSystems.IEventSystemHandler (marker of event handlers).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
