// Stand-in for the game engine (log): one line per message on standard output, "[Log] ...", "[Warning] ...", "[Error] ...".
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        static readonly object s_lock = new object();
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;

        public bool IsLogTypeAllowed(LogType logType) =>
            logEnabled && (logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType);

        public void Log(LogType logType, object message)
        {
            if (!IsLogTypeAllowed(logType)) return;
            string level = logType == LogType.Log ? "Log" : logType == LogType.Warning ? "Warning"
                : logType == LogType.Exception ? "Exception" : "Error";
            lock (s_lock) Console.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
        }
        public void Log(object message) => Log(LogType.Log, message);
        public void LogWarning(string tag, object message) => Log(LogType.Warning, tag + ": " + message);
        public void LogError(string tag, object message) => Log(LogType.Error, tag + ": " + message);
        public void LogException(Exception exception) => Log(LogType.Exception, exception);
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        public static bool isDebugBuild => true;

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => unityLogger.Log(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void Assert(bool condition) { if (!condition) unityLogger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
