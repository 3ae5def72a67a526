// Stand-in for Unity's UnityEngine.AnimatorStateInfo: a state of the Animator stand-in, its tag and normalized time.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private int m_Name;
        private string m_Tag;
        private float m_NormalizedTime;

        internal AnimatorStateInfo(int name, string tag, float normalizedTime)
        {
            m_Name = name;
            m_Tag = tag;
            m_NormalizedTime = normalizedTime;
        }

        public bool IsTag(string tag)
        {
            return m_Tag != null && m_Tag == tag;
        }

        public int shortNameHash
        {
            get { return m_Name; }
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }
    }
}
