// Stand-in for Unity's UnityEngine.Canvas (the root of a UI); nothing is drawn, so it holds no settings.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
