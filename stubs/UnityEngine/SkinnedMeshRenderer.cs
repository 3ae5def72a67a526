// Stand-in for Unity's UnityEngine.SkinnedMeshRenderer; draws nothing.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
