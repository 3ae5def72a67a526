// Stand-in for Unity's UnityEngine.AnimatorStateInfo: the Animator stand-in has no states, so this is always blank.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private int m_Tag;
        private int m_Name;
        private float m_NormalizedTime;
        private float m_Length;

        public bool IsTag(string tag)
        {
            return false;
        }

        public bool IsName(string name)
        {
            return false;
        }

        public int tagHash
        {
            get { return m_Tag; }
        }

        public int shortNameHash
        {
            get { return m_Name; }
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        public float length
        {
            get { return m_Length; }
        }
    }
}
