// Stand-in for Unity's UnityEngine.RenderTexture: keeps its settings; nothing is rendered into it.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private int m_Depth;
        private int m_AntiAliasing = 1;
        private bool m_AutoGenerateMips = true;
        private bool m_UseMipMap;

        // Not Unity's: a blank placeholder for a render texture named in a scene or resource file.
        private RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            m_Depth = depth;
        }

        public int depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public int antiAliasing
        {
            get { return m_AntiAliasing; }
            set { m_AntiAliasing = value; }
        }

        public bool autoGenerateMips
        {
            get { return m_AutoGenerateMips; }
            set { m_AutoGenerateMips = value; }
        }

        public bool useMipMap
        {
            get { return m_UseMipMap; }
            set { m_UseMipMap = value; }
        }

        public bool Create()
        {
            return true;
        }

        // Nothing is allocated, so there is nothing to release.
        public void Release()
        {
        }

        // Nothing is rendered, so there are no contents to discard; the texture stays created.
        public void DiscardContents()
        {
        }
    }
}
