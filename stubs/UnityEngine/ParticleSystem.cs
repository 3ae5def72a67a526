// Stand-in for Unity's UnityEngine.ParticleSystem (the Unity 5 API shape): keeps its settings; simulates nothing,
// so a played system is finished at once and isPlaying is always false.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField]
            private float m_ConstantMin;
            [SerializeField]
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_ConstantMin = constant;
                m_ConstantMax = constant;
            }

            public float constantMin
            {
                get { return m_ConstantMin; }
                set { m_ConstantMin = value; }
            }

            public float constantMax
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }
        }

        // As Unity: a view onto its system, so changes through a copy reach the system.
        public struct EmissionModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_EmissionEnabled; }
                set { m_ParticleSystem.m_EmissionEnabled = value; }
            }

            public MinMaxCurve rate
            {
                get { return m_ParticleSystem.m_EmissionRate; }
                set { m_ParticleSystem.m_EmissionRate = value; }
            }
        }

        [SerializeField]
        private bool m_Looping = true;
        [SerializeField]
        private float m_StartSize = 1f;
        [SerializeField]
        private Vector3 m_StartRotation3D;
        [SerializeField]
        private bool m_EmissionEnabled = true;
        [SerializeField]
        private MinMaxCurve m_EmissionRate = new MinMaxCurve(10f);

        public bool loop
        {
            get { return m_Looping; }
            set { m_Looping = value; }
        }

        public float startSize
        {
            get { return m_StartSize; }
            set { m_StartSize = value; }
        }

        public Vector3 startRotation3D
        {
            get { return m_StartRotation3D; }
            set { m_StartRotation3D = value; }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        // No particles are simulated: a system that is played is over at once.
        public bool isPlaying
        {
            get { return false; }
        }

        public void Play()
        {
            Play(true);
        }

        // Nothing to start: the system has no particles to emit, so it stays not playing.
        public void Play(bool withChildren)
        {
        }

        public void Stop()
        {
            Stop(true);
        }

        // Nothing to stop: the system is never playing.
        public void Stop(bool withChildren)
        {
        }

        public void Clear()
        {
            Clear(true);
        }

        // Nothing to clear: the system holds no particles.
        public void Clear(bool withChildren)
        {
        }
    }
}
