// Plain stand-in for the Unity engine (UnityEngine.Debug): not the engine itself.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>Writes the game's log to the console: logs and warnings ("Warning: ") to standard output,
    /// errors, exceptions and failed asserts ("Error: ") to standard error.</summary>
    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        static string Format(string format, object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);

        static void Write(LogType type, string text)
        {
            switch (type)
            {
                case LogType.Log: Console.Out.WriteLine(text); break;
                case LogType.Warning: Console.Out.WriteLine("Warning: " + text); break;
                default: Console.Error.WriteLine("Error: " + text); break;
            }
        }

        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception == null ? "Null" : exception.ToString());
    }
}
