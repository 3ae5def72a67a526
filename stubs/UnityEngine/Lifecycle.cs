// Stand-in for Unity's engine internals (not a Unity type): AddComponent, activation, Awake/OnEnable/OnDisable, Destroy, the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        // Above zero while Instantiate builds a copy: no messages until it is complete.
        internal static int s_CloneDepth;
        internal static bool s_InFrame;

        // ---- components ----

        public static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.m_Destroyed)
            {
                Debug.LogError("AddComponent on a destroyed GameObject");
                return null;
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transform is RectTransform))
                {
                    RectTransform rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
                    rt.m_GameObject = go;
                    Transform old = go.transform;
                    old.MoveHierarchyTo(rt);
                    go.ReplaceTransform(rt);
                    old.m_Destroyed = true;
                    return rt;
                }
                return type.IsInstanceOfType(go.transform) ? go.transform : null;
            }
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent rc = (RequireComponent)a;
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (t != null && go.GetComponent(t) == null)
                        AddComponent(go, t);
                }
            }
            Component c = AddComponentRaw(go, type);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !GameObject.deferAwake && s_CloneDepth == 0 && go.activeInHierarchy)
                AwakeBehaviour(mb);
            return c;
        }

        // Adds without RequireComponent and without messages (Instantiate's copy).
        public static Component AddComponentRaw(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.ComponentList().Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                s_Behaviours.Add(mb);
            return c;
        }

        // ---- Awake / OnEnable / OnDisable ----

        public static void AwakeBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Awoken || mb.m_Destroyed)
                return;
            mb.m_Awoken = true;
            MessageTable table = Messages.Table(mb);
            Messages.Invoke(mb, table.Awake);
            if (!mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                Messages.Invoke(mb, table.OnEnable);
        }

        public static void AwakeTree(GameObject go)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
                return;
            foreach (Component c in go.ComponentList().ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Awoken && go.activeInHierarchy)
                    AwakeBehaviour(mb);
            }
            Transform t = go.transform;
            foreach (Transform child in new List<Transform>(t.m_Children))
                AwakeTree(child.gameObject);
        }

        public static List<KeyValuePair<GameObject, bool>> CaptureActivity(GameObject go)
        {
            List<KeyValuePair<GameObject, bool>> list = new List<KeyValuePair<GameObject, bool>>();
            Capture(go.transform, list);
            return list;
        }

        private static void Capture(Transform t, List<KeyValuePair<GameObject, bool>> list)
        {
            list.Add(new KeyValuePair<GameObject, bool>(t.gameObject, t.gameObject.activeInHierarchy));
            foreach (Transform c in t.m_Children)
                Capture(c, list);
        }

        public static void ApplyActivityChange(List<KeyValuePair<GameObject, bool>> before)
        {
            if (s_CloneDepth > 0)
                return;
            foreach (KeyValuePair<GameObject, bool> entry in before)
            {
                GameObject go = entry.Key;
                if (go.m_Destroyed)
                    continue;
                bool now = go.activeInHierarchy;
                if (entry.Value == now)
                    continue;
                foreach (Component c in go.ComponentList().ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed)
                        continue;
                    if (!now)
                    {
                        CoroutineScheduler.StopAll(mb);
                        if (mb.m_Awoken && mb.enabled)
                            Messages.Invoke(mb, Messages.Table(mb).OnDisable);
                    }
                    else if (!mb.m_Awoken)
                    {
                        if (!GameObject.deferAwake && go.activeInHierarchy)
                            AwakeBehaviour(mb);
                    }
                    else if (mb.enabled && go.activeInHierarchy)
                    {
                        Messages.Invoke(mb, Messages.Table(mb).OnEnable);
                    }
                }
            }
        }

        public static void EnabledChanged(MonoBehaviour mb, bool value)
        {
            if (!mb.m_Awoken || mb.m_Destroyed || mb.gameObject == null || !mb.gameObject.activeInHierarchy)
                return;
            MessageTable table = Messages.Table(mb);
            Messages.Invoke(mb, value ? table.OnEnable : table.OnDisable);
        }

        public static int RootSiblingIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in GameObject.AllLive())
            {
                if (go.transform.parent != null)
                    continue;
                if (go.transform == t)
                    return i;
                i++;
            }
            return 0;
        }

        // ---- destruction ----

        public static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed || obj.m_DestroyPending)
                return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
                MarkPending(go.transform);
            else
                obj.m_DestroyPending = true;
            s_PendingDestroy.Add(obj);
        }

        private static void MarkPending(Transform t)
        {
            t.gameObject.m_DestroyPending = true;
            foreach (Component c in t.gameObject.ComponentList())
                c.m_DestroyPending = true;
            foreach (Transform child in t.m_Children)
                MarkPending(child);
        }

        public static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c);
                return;
            }
            if (obj is ScriptableObject)
            {
                MessageTable table = Messages.Table(obj);
                Messages.Invoke(obj, table.OnDisable);
                Messages.Invoke(obj, table.OnDestroy);
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root.transform, all);
            foreach (GameObject go in all)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.ComponentList().ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed && mb.m_Awoken && mb.enabled)
                        Messages.Invoke(mb, Messages.Table(mb).OnDisable);
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.ComponentList().ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed && mb.m_Awoken)
                        Messages.Invoke(mb, Messages.Table(mb).OnDestroy);
                }
            }
            root.transform.DetachFromParentSilently();
            foreach (GameObject go in all)
            {
                foreach (Component c in go.ComponentList())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        CoroutineScheduler.StopAll(mb);
                        s_Behaviours.Remove(mb);
                    }
                    c.m_Destroyed = true;
                }
                go.m_Destroyed = true;
                GameObject.Unregister(go);
            }
        }

        private static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform c in t.m_Children)
                Collect(c, all);
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                MessageTable table = Messages.Table(mb);
                if (mb.m_Awoken && mb.enabled && mb.gameObject.activeInHierarchy)
                    Messages.Invoke(mb, table.OnDisable);
                if (mb.m_Awoken && !mb.m_Destroyed)
                    Messages.Invoke(mb, table.OnDestroy);
                CoroutineScheduler.StopAll(mb);
                s_Behaviours.Remove(mb);
            }
            if (c.gameObject != null)
                c.gameObject.RemoveComponentEntry(c);
            c.m_Destroyed = true;
        }

        public static void ProcessPendingDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
        }

        // ---- the frame loop ----

        private static bool CanRun(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && !mb.m_DestroyPending && mb.m_Awoken && mb.isActiveAndEnabled
                && !mb.gameObject.m_DestroyPending;
        }

        public static void RunFrame(float unscaledDeltaTime)
        {
            s_InFrame = true;
            try
            {
                SceneManagement.SceneManager.ProcessPending();
                Time.Advance(unscaledDeltaTime);

                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (!mb.m_Started && CanRun(mb))
                    {
                        mb.m_Started = true;
                        Messages.Invoke(mb, Messages.Table(mb).Start);
                    }
                }

                while (Time.BeginFixedStep())
                {
                    foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    {
                        MethodInfo m = Messages.Table(mb).FixedUpdate;
                        if (m != null && mb.m_Started && CanRun(mb))
                            Messages.Invoke(mb, m);
                    }
                    Physics.StepTriggers();
                }
                Time.EndFixedSteps();

                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    MethodInfo m = Messages.Table(mb).Update;
                    if (m != null && mb.m_Started && CanRun(mb))
                        Messages.Invoke(mb, m);
                }

                CoroutineScheduler.Tick();

                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    MethodInfo m = Messages.Table(mb).LateUpdate;
                    if (m != null && mb.m_Started && CanRun(mb))
                        Messages.Invoke(mb, m);
                }

                ProcessPendingDestroys();
            }
            finally
            {
                s_InFrame = false;
            }
        }

        // Application.Quit: OnApplicationQuit, then every object is destroyed.
        public static void QuitAll()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_Awoken)
                    Messages.Invoke(mb, Messages.Table(mb).OnApplicationQuit);
            }
            foreach (GameObject go in GameObject.AllLive())
            {
                if (!go.m_Destroyed && go.transform.parent == null)
                    DestroyNow(go);
            }
            foreach (GameObject go in GameObject.AllLive())
                DestroyNow(go);
            ProcessPendingDestroys();
            s_PendingDestroy.Clear();
            s_Behaviours.Clear();
            CoroutineScheduler.Clear();
        }
    }
}
