// Stand-in for Unity's engine internals (not a Unity type): the coroutine scheduler (null, WaitForSeconds, nested routines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class CoroutineScheduler
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Step(c);
            return c;
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (ReferenceEquals(c.m_Owner, owner))
                    Finish(c);
            }
        }

        public static void Clear()
        {
            foreach (Coroutine c in s_Running)
                c.m_Done = true;
            s_Running.Clear();
        }

        private static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_Stack.Clear();
        }

        // A coroutine that waited on one that has just ended goes on at once, as in Unity.
        private static void ResumeWaiters(Coroutine done)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_WaitFor == done && !c.m_Done && OwnerAlive(c))
                {
                    c.m_WaitFor = null;
                    Step(c);
                }
            }
        }

        private static bool OwnerAlive(Coroutine c)
        {
            MonoBehaviour o = c.m_Owner;
            return !o.m_Destroyed && !o.m_DestroyPending && o.gameObject != null && !o.gameObject.m_DestroyPending
                && o.gameObject.activeInHierarchy;
        }

        public static void Tick()
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done)
                    continue;
                if (!OwnerAlive(c))
                {
                    Finish(c);
                    continue;
                }
                if (Ready(c))
                    Step(c);
            }
            s_Running.RemoveAll(x => x.m_Done);
        }

        private static bool Ready(Coroutine c)
        {
            if (Time.frameCount <= c.m_WaitFrame)
                return false;
            if (Time.time < c.m_WaitUntilTime)
                return false;
            if (c.m_WaitFor != null && !c.m_WaitFor.m_Done)
                return false;
            if (c.m_WaitObject != null && !IsDone(c.m_WaitObject))
                return false;
            return true;
        }

        // An AsyncOperation-like object: waits while its bool isDone is false.
        private static PropertyInfo IsDoneProperty(object o)
        {
            PropertyInfo p = o.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
            return p != null && p.PropertyType == typeof(bool) ? p : null;
        }

        private static bool IsDone(object o)
        {
            PropertyInfo p = IsDoneProperty(o);
            return p == null || (bool)p.GetValue(o, null);
        }

        private static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.m_Done)
                    return;
                if (c.m_Stack.Count == 0)
                {
                    Finish(c);
                    ResumeWaiters(c);
                    return;
                }
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Finish(c);
                    return;
                }
                if (c.m_Done)
                    return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                c.m_WaitFrame = -1;
                c.m_WaitUntilTime = float.NegativeInfinity;
                c.m_WaitFor = null;
                c.m_WaitObject = null;
                if (y == null)
                {
                    c.m_WaitFrame = Time.frameCount;
                    return;
                }
                WaitForSeconds wait = y as WaitForSeconds;
                if (wait != null)
                {
                    c.m_WaitFrame = Time.frameCount;
                    c.m_WaitUntilTime = Time.time + wait.m_Seconds;
                    return;
                }
                Coroutine inner = y as Coroutine;
                if (inner != null)
                {
                    if (inner.m_Done)
                        continue;
                    c.m_WaitFor = inner;
                    return;
                }
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                if (IsDoneProperty(y) != null)
                {
                    if (IsDone(y))
                        continue;
                    c.m_WaitObject = y;
                    return;
                }
                c.m_WaitFrame = Time.frameCount;
                return;
            }
        }
    }
}
