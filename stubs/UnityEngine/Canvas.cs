// Stand-in for Unity's UnityEngine.Canvas (the root of a UI); nothing is drawn, so it holds no settings.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }
}
