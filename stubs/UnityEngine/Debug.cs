// Stand-in of the Unity engine (UnityEngine.Debug, StackTraceUtility): writes to standard output with the log type in front.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, null);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception, context);

        /// <summary>
        /// DrawLine, DrawRay and Break have empty bodies here, whereas Unity draws the lines in the
        /// Scene view and Break pauses the Editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }

        static void Write(LogType type, object message, Object context)
        {
            string text = message is Exception e ? e.ToString() : (message?.ToString() ?? "Null");
            if (!ReferenceEquals(context, null)) text += " (" + context.name + ")";
            lock (Console.Out)
                Console.Out.WriteLine("[" + type + "] " + text);
            Application.RaiseLog(text, message is Exception ex ? ex.StackTrace : "", type);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => Environment.StackTrace;
    }
}
