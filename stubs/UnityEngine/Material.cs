// Stand-in for Unity's UnityEngine.Material: keeps its named texture offsets; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        // Not Unity's (Unity needs a Shader): a blank material, used for placeholders and renderers without one.
        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_Offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            return m_Offsets.TryGetValue(name, out value) ? value : Vector2.zero;
        }
    }
}
