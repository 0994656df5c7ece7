/*
 * Engine stand-in: the engine's log, written to the console. Each message also goes to
 * Application.logMessageReceived.
 */
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        /// <summary>
        /// Like every overload here that takes a context, this one ignores the object. Unity uses
        /// it to highlight that object when the message is selected in the Editor console.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception);
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity pauses the Editor.
        /// </summary>
        public static void Break()
        {
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type.ToString().ToUpperInvariant() + ": ";
            Console.WriteLine(prefix + text);
            Application.RaiseLog(text, type == LogType.Exception ? message.ToString() : "", type);
        }
    }
}
