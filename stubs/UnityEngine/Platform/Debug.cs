// Stand-in for Unity's Debug and LogType (UnityEngine core): prints through EngineHost.Print and raises Application.logMessageReceived.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static string Text(object message) => message switch
        {
            null => "Null",
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => message.ToString(),
        };

        internal static void Write(LogType type, string condition, string stackTrace)
        {
            string prefix = type switch
            {
                LogType.Warning => "[Warning] ",
                LogType.Error => "[Error] ",
                LogType.Assert => "[Assert] ",
                LogType.Exception => "[Exception] ",
                _ => "",
            };
            EngineHost.Print(type == LogType.Exception && !string.IsNullOrEmpty(stackTrace) ? prefix + condition + "\n" + stackTrace : prefix + condition);
            Application.RaiseLog(condition, stackTrace ?? "", type);
        }

        public static void Log(object message) => Write(LogType.Log, Text(message), "");
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message), "");
        public static void LogError(object message) => Write(LogType.Error, Text(message), "");
        public static void LogException(Exception exception) => LogException(exception, null);
        /// <summary>
        /// The context object is ignored in this stub, while Unity uses it to tie the logged
        /// message to that object.
        /// </summary>
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) { Write(LogType.Exception, "Null", ""); return; }
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }
    }
}
