// Stand-in for Unity's UnityEngine.AudioListener; there is no sound to hear.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}
