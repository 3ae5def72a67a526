// Stand-in for Unity's UnityEngine.AnimatorControllerParameterType.
namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Trigger = 9
    }
}
