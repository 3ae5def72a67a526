// Stand-in for Unity's engine internals (not a Unity type): Instantiate's deep copy of a hierarchy, references remapped into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly object Skip = new object();

        public static Object Clone(Object original)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
                source = sourceComponent.gameObject;
            if (source == null)
                return CloneFlat(original);

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Lifecycle.s_CloneDepth++;
            try
            {
                root = CloneStructure(source, map, pairs);
                Transform st = source.transform;
                Transform rt = root.transform;
                rt.m_LocalPosition = st.position;
                rt.m_LocalRotation = st.rotation;
                rt.m_LocalScale = st.localScale;
                foreach (KeyValuePair<Component, Component> pair in pairs)
                    CopyFields(pair.Key, pair.Value, map);
                root.name = source.name + "(Clone)";
            }
            finally
            {
                Lifecycle.s_CloneDepth--;
            }
            if (!GameObject.deferAwake && root.activeInHierarchy)
                Lifecycle.AwakeTree(root);
            if (sourceComponent != null)
                return (Object)map[sourceComponent];
            return root;
        }

        private static Object CloneFlat(Object original)
        {
            Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (!f.IsLiteral)
                        f.SetValue(copy, f.GetValue(original));
                }
            }
            copy.AssignNewInstanceId();
            copy.m_DestroyPending = false;
            copy.name = original.name + "(Clone)";
            ScriptableObject so = copy as ScriptableObject;
            if (so != null)
                Messages.SendScriptableObjectCreated(so);
            return copy;
        }

        private static GameObject CloneStructure(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.SetActiveSelfSilently(src.activeSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            Transform st = src.transform;
            RectTransform srt = st as RectTransform;
            if (srt != null)
            {
                RectTransform drt = (RectTransform)Lifecycle.AddComponent(go, typeof(RectTransform));
                drt.m_SizeDelta = srt.m_SizeDelta;
                drt.m_AnchorMin = srt.m_AnchorMin;
                drt.m_AnchorMax = srt.m_AnchorMax;
                drt.m_Pivot = srt.m_Pivot;
            }
            Transform dt = go.transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            map[st] = dt;
            foreach (Component c in src.ComponentList())
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component nc = Lifecycle.AddComponentRaw(go, c.GetType());
                Behaviour b = c as Behaviour;
                if (b != null)
                    ((Behaviour)nc).SetEnabledSilently(b.enabled);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cc = CloneStructure(child.gameObject, map, pairs);
                cc.transform.m_Parent = dt;
                dt.m_Children.Add(cc.transform);
            }
            return go;
        }

        private static bool IsOwnBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform)
                || t == typeof(ScriptableObject) || t == typeof(GameObject);
        }

        private static bool IsEngineType(Type t)
        {
            string ns = t.Namespace;
            return ns != null && (ns == "UnityEngine" || ns.StartsWith("UnityEngine."));
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !IsOwnBase(t); t = t.BaseType)
                CopyDeclaredFields(t, src, dst, map, 0);
        }

        // The fields Unity would serialize: public or [SerializeField], not [NonSerialized]; a stand-in
        // (UnityEngine) type keeps all its fields, as its engine-side state is copied too.
        private static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<object, object> map, int depth)
        {
            bool engine = IsEngineType(t);
            foreach (FieldInfo f in t.GetFields(InstanceFields))
            {
                if (f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    continue;
                if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    continue;
                object v = CopyValue(f.GetValue(src), map, engine, depth);
                if (!ReferenceEquals(v, Skip))
                    f.SetValue(dst, v);
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map, bool engine, int depth)
        {
            if (v == null)
                return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
                return v;
            if (v is Delegate)
                return Skip;
            if (depth > 10)
                return Skip;
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1)
                    return a.Clone();
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, engine, depth + 1);
                    if (!ReferenceEquals(e, Skip))
                        na.SetValue(e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)v;
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    object e = CopyValue(item, map, engine, depth + 1);
                    nl.Add(ReferenceEquals(e, Skip) ? null : e);
                }
                return nl;
            }
            if (engine && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary d = (IDictionary)v;
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d)
                    nd[e.Key] = e.Value;
                return nd;
            }
            // UnityEvents: a copy starts with no run-time listeners.
            if (t.Namespace == "UnityEngine.Events" || (t.BaseType != null && t.BaseType.Namespace == "UnityEngine.Events"))
            {
                try
                {
                    return Activator.CreateInstance(t, true);
                }
                catch (MissingMethodException)
                {
                    return Skip;
                }
            }
            bool serializable = t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t);
            if (t.IsValueType)
            {
                if (!serializable && !engine)
                    return Skip;
                if (IsEngineType(t))
                    return v;
                object boxed = RuntimeHelpers.GetUninitializedObject(t);
                for (Type bt = t; bt != null && bt != typeof(ValueType); bt = bt.BaseType)
                    CopyDeclaredFields(bt, v, boxed, map, depth + 1);
                return boxed;
            }
            if (!serializable)
                return engine ? v : Skip;
            object copy;
            try
            {
                copy = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                copy = RuntimeHelpers.GetUninitializedObject(t);
            }
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                CopyDeclaredFields(bt, v, copy, map, depth + 1);
            return copy;
        }
    }
}
