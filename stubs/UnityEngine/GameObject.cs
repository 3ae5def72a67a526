// Stand-in for Unity's UnityEngine.GameObject: the object in the hierarchy that holds components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        // Not Unity's: every GameObject that is not destroyed yet, in creation order.
        private static readonly List<GameObject> s_Live = new List<GameObject>();

        // Not Unity's (for scene and resource loading): while true, new components and activation send no
        // Awake/OnEnable.
        internal static bool deferAwake;

        private readonly List<Component> m_Components = new List<Component>();
        private Transform m_Transform;
        private bool m_ActiveSelf = true;
        private string m_Tag = "Untagged";
        private int m_Layer;
        private string m_GameObjectName = "";

        public GameObject(string name)
        {
            m_GameObjectName = name ?? "";
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            s_Live.Add(this);
            OnCreated();
        }

        partial void OnCreated();

        internal override string GetNameInternal() { return m_GameObjectName; }

        internal override void SetNameInternal(string value) { m_GameObjectName = value ?? ""; }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public int layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = m_Transform;
                while (t != null)
                {
                    if (!t.gameObject.m_ActiveSelf)
                        return false;
                    t = t.parent;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
                return;
            List<KeyValuePair<GameObject, bool>> before = Lifecycle.CaptureActivity(this);
            m_ActiveSelf = value;
            Lifecycle.ApplyActivityChange(before);
        }

        // Not Unity's: the live objects, for the frame loop, Find and the scene code.
        internal static List<GameObject> AllLive()
        {
            return new List<GameObject>(s_Live);
        }

        internal static void Unregister(GameObject go)
        {
            s_Live.Remove(go);
        }

        // Not Unity's: the component list itself (Transform first).
        internal List<Component> ComponentList()
        {
            return m_Components;
        }

        // Not Unity's: plumbing for Instantiate and AddComponent<RectTransform>().
        internal void SetActiveSelfSilently(bool value)
        {
            m_ActiveSelf = value;
        }

        internal void ReplaceTransform(Transform t)
        {
            m_Transform = t;
            m_Components[0] = t;
        }

        internal void RemoveComponentEntry(Component c)
        {
            m_Components.Remove(c);
        }

        // Not Unity's (for scene loading): sends Awake (then OnEnable) to every behaviour not yet awoken that is
        // active in the hierarchy under the given roots.
        internal static void AwakeAll(IList<GameObject> roots)
        {
            foreach (GameObject root in roots)
            {
                if (root == null)
                    continue;
                Lifecycle.AwakeTree(root);
            }
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in s_Live)
            {
                if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                    continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i])
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok && rooted && t.parent != null)
                    ok = false;
                if (ok)
                    return go;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Lifecycle.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T)
                    result.Add((T)(object)c);
            }
            return result.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    result.Add(c);
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(this, type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(this, typeof(T), includeInactive, found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
                result[i] = (T)(object)found[i];
            return result;
        }

        private static bool CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return false;
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                        return true;
                }
            }
            Transform t = go.m_Transform;
            for (int i = 0; i < t.childCount; i++)
            {
                if (CollectInChildren(t.GetChild(i).gameObject, type, includeInactive, found, firstOnly) && firstOnly)
                    return true;
            }
            return false;
        }

    }
}
