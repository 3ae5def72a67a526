// Stand-in for Unity's UnityEngine.GUILayoutOption.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }
}
