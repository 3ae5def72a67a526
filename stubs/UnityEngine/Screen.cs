// Stand-in for Unity's UnityEngine.Screen: a fixed 1280x720 screen.
namespace UnityEngine
{
    public static class Screen
    {
        private static int s_SleepTimeout = -2;

        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static int sleepTimeout
        {
            get { return s_SleepTimeout; }
            set { s_SleepTimeout = value; }
        }
    }
}
