// Stand-in for the game engine (log): one line per message on standard output, "[Log] ...", "[Warning] ...", "[Error] ...".
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert, which this stub lacks.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        static readonly object s_lock = new object();
        public bool logEnabled { get; set; } = true;

        public void Log(LogType logType, object message)
        {
            if (!logEnabled) return;
            string level = logType == LogType.Log ? "Log" : logType == LogType.Warning ? "Warning"
                : logType == LogType.Exception ? "Exception" : "Error";
            lock (s_lock) Console.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
        }
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogException(Exception exception) => unityLogger.Log(LogType.Exception, exception);
    }
}
