// Stand-in for Unity's UnityEngine.AudioClip: a sound asset; only its name is kept (no sound here).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Not Unity's: clips come from scene and resource files as blank placeholders.
        private AudioClip()
        {
        }
    }
}
