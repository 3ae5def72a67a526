// Stand-in for Unity's engine internals (not a Unity type): sends messages (Awake, Start, ...) to scripts and logs what they throw.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly object[] s_NoArgs = new object[0];

        public static MessageTable Table(Object target)
        {
            MonoBehaviour mb = target as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_Messages == null)
                    mb.m_Messages = MessageTable.For(mb.GetType());
                return mb.m_Messages;
            }
            return MessageTable.For(target.GetType());
        }

        public static void Invoke(Object target, MethodInfo method)
        {
            Invoke(target, method, s_NoArgs);
        }

        public static void Invoke(Object target, MethodInfo method, object[] args)
        {
            if (method == null || target.m_Destroyed)
                return;
            object result;
            try
            {
                result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return;
            }
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb != null)
                mb.StartCoroutine(routine);
        }

        public static void SendScriptableObjectCreated(ScriptableObject so)
        {
            if (GameObject.deferAwake)
                return;
            MessageTable table = Table(so);
            Invoke(so, table.Awake);
            Invoke(so, table.OnEnable);
        }

        // GameObject.SendMessage: every script on the object with a method of that name (any access) gets it.
        public static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
        {
            // "Reset" is game code (CollisionTrigger.Reset), never a message.
            if (go == null || string.IsNullOrEmpty(methodName) || methodName == "Reset")
                return;
            bool received = false;
            foreach (Component c in go.ComponentList().ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed)
                    continue;
                foreach (MethodInfo m in MessageTable.Named(mb.GetType(), methodName))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? ps[0].ParameterType.IsValueType : !ps[0].ParameterType.IsInstanceOfType(value)))
                        continue;
                    Invoke(mb, m, ps.Length == 0 ? s_NoArgs : new[] { value });
                    received = true;
                    break;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
