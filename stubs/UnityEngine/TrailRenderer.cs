// Stand-in for Unity's UnityEngine.TrailRenderer: keeps enabled and materials; there is no trail to draw.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        // The trail holds no points here, so there is nothing to remove.
        public void Clear()
        {
        }
    }
}
