// Stand-in for Unity's engine internals (not a Unity type): the message methods a script type declares, any access, base classes too.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class MessageTable
    {
        private static readonly Dictionary<Type, MessageTable> s_Cache = new Dictionary<Type, MessageTable>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Named = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        public MethodInfo Awake;
        public MethodInfo OnEnable;
        public MethodInfo OnDisable;
        public MethodInfo Start;
        public MethodInfo Update;
        public MethodInfo LateUpdate;
        public MethodInfo FixedUpdate;
        public MethodInfo OnDestroy;
        public MethodInfo OnApplicationQuit;

        public static MessageTable For(Type type)
        {
            MessageTable table;
            if (s_Cache.TryGetValue(type, out table))
                return table;
            table = new MessageTable();
            Type[] none = Type.EmptyTypes;
            table.Awake = Find(type, "Awake", none);
            table.OnEnable = Find(type, "OnEnable", none);
            table.OnDisable = Find(type, "OnDisable", none);
            table.Start = Find(type, "Start", none);
            table.Update = Find(type, "Update", none);
            table.LateUpdate = Find(type, "LateUpdate", none);
            table.FixedUpdate = Find(type, "FixedUpdate", none);
            table.OnDestroy = Find(type, "OnDestroy", none);
            table.OnApplicationQuit = Find(type, "OnApplicationQuit", none);
            s_Cache[type] = table;
            return table;
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Behaviour)
                || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        private static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, parameters, null);
                if (m != null && !m.IsGenericMethodDefinition)
                    return m;
            }
            return null;
        }

        // Every instance method of that name (most derived first), for SendMessage.
        public static MethodInfo[] Named(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] result;
            if (s_Named.TryGetValue(key, out result))
                return result;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        list.Add(m);
                }
            }
            result = list.ToArray();
            s_Named[key] = result;
            return result;
        }
    }
}
