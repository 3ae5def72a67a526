// Stand-in for Unity's UnityEngine.TouchPhase, written for this project.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1
    }
}
