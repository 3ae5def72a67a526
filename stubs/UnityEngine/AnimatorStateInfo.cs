// Stand-in for Unity's UnityEngine.AnimatorStateInfo: the Animator stand-in has no states, so this is always blank.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private int m_Name;
        private float m_NormalizedTime;

        public bool IsTag(string tag)
        {
            return false;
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
