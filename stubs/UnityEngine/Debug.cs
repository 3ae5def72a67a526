// Stand-in for Unity's UnityEngine.Debug: log lines go to stderr, kept short; drawing does nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private const int MaxLength = 400;

        private static void Write(string level, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            if (text.Length > MaxLength)
                text = text.Substring(0, MaxLength) + "...";
            string where = ReferenceEquals(context, null) ? "" : " [" + context.name + "]";
            Console.Error.WriteLine(level + text + where);
        }

        public static void Log(object message)
        {
            Write("", message, null);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message, null);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message, context);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message, null);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message, context);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write("", string.Format(format, args), null);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write("Warning: ", string.Format(format, args), null);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error: ", string.Format(format, args), null);
        }

        public static void LogException(Exception exception, Object context)
        {
            string text = exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message;
            string where = ReferenceEquals(context, null) ? "" : " [" + context.name + "]";
            Console.Error.WriteLine("Exception: " + text + where);
            if (exception != null && exception.StackTrace != null)
            {
                int shown = 0;
                foreach (string line in exception.StackTrace.Split('\n'))
                {
                    // The script's frames only: the reflection that sent the message is the engine's.
                    if (line.Contains("UnityEngine.Messages.") || shown == 6)
                        break;
                    if (line.Contains("System.Reflection.") || line.Contains("InvokeStub_"))
                        continue;
                    Console.Error.WriteLine(line.TrimEnd());
                    shown++;
                }
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
