// Stand-in for Unity's UnityEngine.Space.
namespace UnityEngine
{
    public enum Space
    {
        Self = 1
    }
}
