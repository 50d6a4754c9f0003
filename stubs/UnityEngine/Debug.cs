// Stand-in for Unity's UnityEngine.Debug (engine not available here): one line each to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static void Write(string tag, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine("[" + tag + "] " + text);
        }

        public static void Log(object message) { Write("Log", message); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to link the log entry to that object.
        /// </summary>
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogError(object message, Object context) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Error", exception); }
        public static void LogException(Exception exception, Object context) { Write("Error", exception); }
    }
}
