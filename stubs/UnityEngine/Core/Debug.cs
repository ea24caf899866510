// Stand-in for Unity's Debug and logger: messages go to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(LogType logType, string tag, object message);
        void LogException(Exception exception);
    }

    // Writes to the console and raises Application.logMessageReceived(Threaded).
    internal sealed class ConsoleLogHandler : ILogHandler
    {
        /// <summary>
        /// The context object is ignored here. In the Unity Editor it lets the console entry select
        /// that object.
        /// </summary>
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string msg = args == null || args.Length == 0 ? format : string.Format(format, args);
            Write(logType, msg, logType != LogType.Log && logType != LogType.Warning && Application.HasLogListeners ? Environment.StackTrace : "");
        }
        public void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, (exception.StackTrace ?? "") + (exception.InnerException == null ? "" : "\nInner " + exception.InnerException));
        }
        static void Write(LogType type, string msg, string stack)
        {
            var w = type == LogType.Log ? Console.Out : Console.Error;
            w.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + msg + (type == LogType.Exception && stack != "" ? "\n" + stack : ""));
            Application.RaiseLog(msg, stack, type);
        }
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public bool IsLogTypeAllowed(LogType t) => logEnabled && (t == LogType.Exception || filterLogType == LogType.Exception || t <= filterLogType);
        static string S(object m) => m == null ? "Null" : m.ToString();
        public void Log(LogType t, object message) { if (IsLogTypeAllowed(t)) logHandler.LogFormat(t, null, "{0}", S(message)); }
        public void Log(LogType t, object message, Object context) { if (IsLogTypeAllowed(t)) logHandler.LogFormat(t, context, "{0}", S(message)); }
        public void Log(LogType t, string tag, object message) { if (IsLogTypeAllowed(t)) logHandler.LogFormat(t, null, "{0}: {1}", tag, S(message)); }
        public void LogFormat(LogType t, Object context, string format, params object[] args) { if (IsLogTypeAllowed(t)) logHandler.LogFormat(t, context, format, args); }
        public void LogException(Exception exception) { if (logEnabled) logHandler.LogException(exception, null); }
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger(new ConsoleLogHandler());
        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => unityLogger.Log(LogType.Warning, message, context);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => unityLogger.Log(LogType.Error, message, context);
        public static void LogException(Exception exception) => unityLogger.LogException(exception);
        public static void LogException(Exception exception, Object context) { if (unityLogger.logEnabled) unityLogger.logHandler.LogException(exception, context); }
        /// <summary>
        /// These three are empty here. In the Unity Editor they draw lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
