// Stand-in for Unity's UnityEngine.Texture: keeps its size and sampling settings; holds no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        private int m_Width;
        private int m_Height;
        private FilterMode m_FilterMode = FilterMode.Bilinear;
        private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;
        private int m_AnisoLevel = 1;

        protected Texture()
        {
        }

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public FilterMode filterMode
        {
            get { return m_FilterMode; }
            set { m_FilterMode = value; }
        }

        public TextureWrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public int anisoLevel
        {
            get { return m_AnisoLevel; }
            set { m_AnisoLevel = value; }
        }
    }
}
