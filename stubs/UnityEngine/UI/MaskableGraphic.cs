// Stand-in for Unity's UnityEngine.UI.MaskableGraphic (a Graphic a mask can clip); nothing is drawn or clipped.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
