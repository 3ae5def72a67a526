// Stand-in for Unity's UnityEngine.AnimatorControllerParameter: a parameter's name and type.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }
}
