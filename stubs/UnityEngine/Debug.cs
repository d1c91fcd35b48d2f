// Stand-in of Unity's Debug: writes to the console and feeds Application's log callbacks.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogException(Exception exception) { Write(exception, LogType.Exception); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            if (EngineLoop.LogToConsole)
                Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            // For exceptions this passes the stack of this logging call, not the exception's own
            // trace that Unity reports.
            Application.SendLog(text, type == LogType.Exception || type == LogType.Error ? Environment.StackTrace : "", type);
        }
    }
}
