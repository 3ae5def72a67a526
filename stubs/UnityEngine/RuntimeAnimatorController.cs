// Stand-in for Unity's UnityEngine.RuntimeAnimatorController: an animator controller asset; only its name is kept.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController()
        {
        }
    }
}
