// Stand-in for Unity's UnityEngine.AudioSource: keeps its settings; plays no sound, so isPlaying is always false.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private bool m_Loop;
        [SerializeField]
        private float m_Volume = 1f;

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

        // No sound is made: a clip that is played is over at once.
        public bool isPlaying
        {
            get { return false; }
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
