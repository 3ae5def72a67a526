// Stand-in for Unity's UnityEngine.Input: values the host sets (SetAcceleration, SetTouches, SetKey, SetMouse: not Unity's).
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
        private static Vector3 s_MousePosition;

        public static Vector3 acceleration
        {
            get { return s_Acceleration; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length)
                throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static bool anyKey
        {
            get { return s_Held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return s_Down.Count > 0; }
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

        public static bool GetMouseButton(int button)
        {
            return s_Held.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_Down.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_Up.Contains(KeyCode.Mouse0 + button);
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

        // Not Unity's: the mouse position and left button (KeyCode.Mouse0).
        public static void SetMouse(Vector3 position, bool button0Down)
        {
            s_MousePosition = position;
            SetKey(KeyCode.Mouse0, button0Down);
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
            s_MousePosition = Vector3.zero;
        }
    }
}
