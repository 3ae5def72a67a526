// Stand-in for Unity's UnityEngine.Sprite: an image asset; only its name is kept (no art here).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        // Not Unity's: sprites come from scene and resource files as blank placeholders.
        private Sprite()
        {
        }
    }
}
