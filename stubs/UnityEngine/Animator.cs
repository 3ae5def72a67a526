// Stand-in for Unity's UnityEngine.Animator: keeps parameter values; plays no clips. A declared trigger with a clip
// length leads to a state tagged with the trigger's name, whose normalized time runs to 1 over that length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField]
        private AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;

        // Not Unity's: the trigger names a scene file declares for this animator's controller, listed by `parameters`.
        [SerializeField]
        private string[] triggers = new string[0];
        // Not Unity's: by the index of `triggers`, the length in seconds of the clip that trigger's state plays (the one
        // figure of the missing art that the scripts need); a trigger without a length leads nowhere.
        [SerializeField]
        private float[] lengths = new float[0];

        // -1 until first asked; 0: no states (no trigger has a length); 1: the entry state; i + 2: the state that
        // triggers[i] leads to.
        private int m_State = -1;
        private float m_StateStart;

        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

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

        // A trigger with a length goes to its state at once; any other stays set, as no transition consumes it.
        public void SetTrigger(string name)
        {
            int index = System.Array.IndexOf(triggers, name);
            if (index >= 0 && index < lengths.Length && lengths[index] > 0f)
            {
                m_State = index + 2;
                m_StateStart = StateTime();
                return;
            }
            m_Bools[name] = true;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        // The blank state (no tag, no name, time 0) where no trigger has a length.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_State < 0)
                m_State = System.Array.Exists(lengths, length => length > 0f) ? 1 : 0;
            if (m_State < 2)
                return new AnimatorStateInfo(m_State, null, 0f);
            int index = m_State - 2;
            return new AnimatorStateInfo(m_State, triggers[index], (StateTime() - m_StateStart) / lengths[index]);
        }

        private float StateTime()
        {
            return m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }
    }
}
