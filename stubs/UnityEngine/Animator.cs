// Stand-in for Unity's UnityEngine.Animator: keeps parameter values; has no states and plays nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField]
        private RuntimeAnimatorController m_Controller;
        [SerializeField]
        private AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;

        // Not Unity's: the trigger names a scene file declares for this animator's controller, listed by `parameters`.
        [SerializeField]
        private string[] triggers = new string[0];

        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public AnimatorUpdateMode updateMode
        {
            get { return m_UpdateMode; }
            set { m_UpdateMode = value; }
        }

        public bool isInitialized
        {
            get { return isActiveAndEnabled; }
        }

        // The declared triggers (see `triggers`), as trigger parameters.
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                string[] names = triggers ?? new string[0];
                AnimatorControllerParameter[] result = new AnimatorControllerParameter[names.Length];
                for (int i = 0; i < names.Length; i++)
                    result[i] = new AnimatorControllerParameter { name = names[i], type = AnimatorControllerParameterType.Trigger };
                return result;
            }
        }

        // A trigger stays set until reset (no transition ever consumes it here).
        public void SetTrigger(string name)
        {
            m_Bools[name] = true;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        // The blank state: no tag, no name, time 0.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }
    }
}
