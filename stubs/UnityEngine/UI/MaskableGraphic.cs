// Stand-in for Unity's UnityEngine.UI.MaskableGraphic (a Graphic a mask can clip); nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField]
        private bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }
}
