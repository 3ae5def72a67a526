// Stand-in for Unity's UnityEngine.Object: names, instance ids, Instantiate, Destroy and the "destroyed == null" rule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceId = 1;

        private int m_InstanceID;
        private string m_Name = "";
        // Not Unity's: set once the object is really destroyed (then it compares equal to null).
        internal bool m_Destroyed;
        // Not Unity's: set by Destroy() until the end of the frame; the frame loop skips such objects at once.
        internal bool m_DestroyPending;

        public Object()
        {
            m_InstanceID = s_NextInstanceId++;
        }

        public string name
        {
            get { return GetNameInternal(); }
            set { SetNameInternal(value); }
        }

        internal virtual string GetNameInternal() { return m_Name; }

        internal virtual void SetNameInternal(string value) { m_Name = value ?? ""; }

        internal void AssignNewInstanceId()
        {
            m_InstanceID = s_NextInstanceId++;
        }

        public override string ToString()
        {
            if (m_Destroyed)
                return "null";
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
                return false;
            return CompareBaseObjects(this, o);
        }

        private static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Destroyed;
        }

        private static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null);
            bool bNull = ReferenceEquals(b, null);
            if (aNull && bNull)
                return true;
            if (bNull)
                return !IsAlive(a);
            if (aNull)
                return !IsAlive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Clone(original);
        }

        public static void Destroy(Object obj)
        {
            Lifecycle.Destroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Lifecycle.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            return all.Length > 0 ? (T)all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
                result[i] = (T)all[i];
            return result;
        }

        // Loaded objects only: GameObjects and components of objects that are active in the hierarchy.
        private static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    result.Add(go);
                foreach (Component c in go.ComponentList())
                {
                    if (c.m_Destroyed || !type.IsInstanceOfType(c))
                        continue;
                    result.Add(c);
                }
            }
            return result.ToArray();
        }
    }
}
