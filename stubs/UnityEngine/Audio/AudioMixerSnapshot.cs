// Stand-in for Unity's UnityEngine.Audio.AudioMixerSnapshot: a snapshot asset; no sound is mixed.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        // Not Unity's: snapshots come from scene and resource files as blank placeholders.
        private AudioMixerSnapshot()
        {
        }

        // No sound is mixed, so there is nothing to fade towards.
        public void TransitionTo(float timeToReach)
        {
        }
    }
}
