// Stand-in for Unity's UnityEngine.AudioSource: keeps its settings; plays no sound, so isPlaying is always false.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_audioClip;
        [SerializeField]
        private bool m_Loop;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private float m_Pitch = 1f;

        public AudioClip clip
        {
            get { return m_audioClip; }
            set { m_audioClip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        // No sound is made: a clip that is played is over at once.
        public bool isPlaying
        {
            get { return false; }
        }

        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
        }

        public void Pause()
        {
        }
    }
}
