// Stand-in for Unity's UnityEngine.Input: values the host sets (SetAcceleration, SetTouches: not Unity's). The host has
// no keyboard, so no key is ever held.
using System;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 s_Acceleration = new Vector3(0f, 0f, -1f);
        private static Touch[] s_Touches = new Touch[0];

        public static Vector3 acceleration
        {
            get { return s_Acceleration; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length)
                throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        public static bool anyKey
        {
            get { return false; }
        }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        // Not Unity's: the device tilt the host reports.
        public static void SetAcceleration(Vector3 acceleration)
        {
            s_Acceleration = acceleration;
        }

        // Not Unity's: the touches on the screen from now on (none to lift them all).
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        internal static void Reset()
        {
            s_Acceleration = new Vector3(0f, 0f, -1f);
            s_Touches = new Touch[0];
        }
    }
}
