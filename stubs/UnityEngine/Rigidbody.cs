// Stand-in for Unity's UnityEngine.Rigidbody: marks a body for trigger messages (see Physics); nothing moves it.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
    }
}
