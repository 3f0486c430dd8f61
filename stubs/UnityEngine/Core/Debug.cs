// Stand-in for UnityEngine.Debug (Unity is not available here): messages are kept in Debug.logs
// (the last 2000).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing reaches a console or log file, unlike Unity; each stored line carries its prefix.
    /// </summary>
    public static class Debug
    {
        public static readonly List<string> logs = new List<string>();

        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            logs.Add(line);
            if (logs.Count > 2000) logs.RemoveRange(0, logs.Count - 2000);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }
}
