// Stand-in for Unity's UnityEngine.Mesh: a mesh asset; only its name is kept (no geometry here).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Mesh()
        {
        }
    }
}
