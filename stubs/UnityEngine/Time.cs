// Stand-in for Unity's UnityEngine.Time: the clock of the frame loop (advanced by Application.RunFrame).
namespace UnityEngine
{
    public static class Time
    {
        // Not Unity's: the clock's state, advanced by Application.RunFrame.
        private static float s_Time;
        private static float s_DeltaTime;
        private static float s_UnscaledTime;
        private static float s_UnscaledDeltaTime;
        private static float s_FixedTime;
        private static float s_FixedDeltaTime = 0.02f;
        private static float s_TimeScale = 1f;
        private static int s_FrameCount;
        private static bool s_InFixedStep;

        // Inside FixedUpdate, time and deltaTime are the fixed step's, as in Unity.
        public static float time
        {
            get { return s_InFixedStep ? s_FixedTime : s_Time; }
        }

        public static float deltaTime
        {
            get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledTime
        {
            get { return s_UnscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        // Not Unity's: one frame of the host's clock.
        internal static void Advance(float unscaledDeltaTime)
        {
            if (unscaledDeltaTime < 0f)
                unscaledDeltaTime = 0f;
            s_FrameCount++;
            s_UnscaledDeltaTime = unscaledDeltaTime;
            s_UnscaledTime += unscaledDeltaTime;
            s_DeltaTime = unscaledDeltaTime * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        // Not Unity's: starts the next fixed step if scaled time has reached it.
        internal static bool BeginFixedStep()
        {
            if (s_FixedTime + s_FixedDeltaTime > s_Time + 1e-5f)
            {
                s_InFixedStep = false;
                return false;
            }
            s_FixedTime += s_FixedDeltaTime;
            s_InFixedStep = true;
            return true;
        }

        internal static void EndFixedSteps()
        {
            s_InFixedStep = false;
        }

        // Not Unity's: a new program run (Application.Quit).
        internal static void Reset()
        {
            s_Time = 0f;
            s_DeltaTime = 0f;
            s_UnscaledTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FixedTime = 0f;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
            s_InFixedStep = false;
        }
    }
}
