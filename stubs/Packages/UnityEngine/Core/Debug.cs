// Stand-in for Unity's Debug: log lines written to standard output (and kept for the host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every line logged since the start or the last reset, with its prefix ("", "[Warning] ", "[Error] ", "[Exception] ").</summary>
        internal static readonly List<string> s_Lines = new List<string>();

        public static void Log(object message) => Write("", message);

        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));

        public static void LogWarning(object message) => Write("[Warning] ", message);

        public static void LogWarningFormat(string format, params object[] args) => Write("[Warning] ", string.Format(format, args));

        public static void LogError(object message) => Write("[Error] ", message);

        public static void LogError(object message, Object context) => Write("[Error] ", message);

        public static void LogErrorFormat(string format, params object[] args) => Write("[Error] ", string.Format(format, args));

        public static void LogException(Exception exception) => Write("[Exception] ", exception);

        private static void Write(string prefix, object message)
        {
            string line = prefix + (message ?? "Null");
            Console.WriteLine(line);
            s_Lines.Add(line);
        }
    }
}
