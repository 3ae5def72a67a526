// Stand-in for Unity's UnityEngine.Renderer: keeps enabled, material and probe settings; draws nothing.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private Material[] m_Materials = new Material[0];
        [SerializeField]
        private bool m_UseLightProbes = true;
        [SerializeField]
        private ReflectionProbeUsage m_ReflectionProbeUsage = ReflectionProbeUsage.BlendProbes;

        // Whether m_Materials are this renderer's own "(Instance)" copies, made by `material`; a copy
        // made by Instantiate does not own them and makes its own on first use (as Unity).
        [NonSerialized]
        private bool m_Instanced;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
                m_Instanced = false;
            }
        }

        // As Unity: the first use copies the shared materials into this renderer's own instances.
        public Material material
        {
            get
            {
                Instance();
                return m_Materials.Length > 0 ? m_Materials[0] : null;
            }
            set
            {
                sharedMaterial = value;
                m_Instanced = m_Materials.Length == 1;
            }
        }

        public bool useLightProbes
        {
            get { return m_UseLightProbes; }
            set { m_UseLightProbes = value; }
        }

        public ReflectionProbeUsage reflectionProbeUsage
        {
            get { return m_ReflectionProbeUsage; }
            set { m_ReflectionProbeUsage = value; }
        }

        private void Instance()
        {
            if (m_Instanced)
                return;
            Material[] own = new Material[Math.Max(1, m_Materials.Length)];
            for (int i = 0; i < own.Length; i++)
            {
                Material source = i < m_Materials.Length ? m_Materials[i] : null;
                Material copy = source != null ? new Material(source) : new Material();
                copy.name = (source != null ? source.name : "Default-Material") + " (Instance)";
                own[i] = copy;
            }
            m_Materials = own;
            m_Instanced = true;
        }
    }
}
