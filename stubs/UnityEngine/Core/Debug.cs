// Stand-in for Unity's Debug: log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// A development build unless the host says otherwise.
        /// </summary>
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine(message);
        }

        internal static void LogException(Exception exception)
        {
            Console.Out.WriteLine(exception);
        }
    }
}
