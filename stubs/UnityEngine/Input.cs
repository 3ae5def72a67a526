// Stand-in for Unity's UnityEngine.Input: values the host sets (SetAcceleration, SetTouches, SetKey: not Unity's).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 s_Acceleration = new Vector3(0f, 0f, -1f);
        private static Touch[] s_Touches = new Touch[0];
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        // Edges set by the host between frames, seen during the next frame only.
        private static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_PendingUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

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
            get { return s_Held.Count > 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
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

        // Not Unity's: presses or releases a key; GetKeyDown/GetKeyUp see the change during the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down == s_Held.Contains(key))
                return;
            if (down)
            {
                s_Held.Add(key);
                s_PendingDown.Add(key);
            }
            else
            {
                s_Held.Remove(key);
                s_PendingUp.Add(key);
            }
        }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_Down.UnionWith(s_PendingDown);
            s_Up.UnionWith(s_PendingUp);
            s_PendingDown.Clear();
            s_PendingUp.Clear();
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
        }

        internal static void Reset()
        {
            s_Acceleration = new Vector3(0f, 0f, -1f);
            s_Touches = new Touch[0];
            s_Held.Clear();
            s_PendingDown.Clear();
            s_PendingUp.Clear();
            s_Down.Clear();
            s_Up.Clear();
        }
    }
}
