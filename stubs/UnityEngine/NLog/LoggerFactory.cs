// Stand-in for the small Unity "NLog" logger's LoggerFactory (not NuGet NLog).
using System.Collections.Generic;
using UnityEngine;

namespace NLog
{
    /// <summary>
    /// Hands out named loggers and holds the appenders every logger writes to. EngineLoop.Reset clears
    /// both.
    /// </summary>
    public static class LoggerFactory
    {
        private static readonly List<Logger.LogDelegate> appenders = new List<Logger.LogDelegate>();
        private static readonly Dictionary<string, Logger> loggers = new Dictionary<string, Logger>();

        static LoggerFactory()
        {
            EngineLoop.Resetting += () =>
            {
                appenders.Clear();
                loggers.Clear();
            };
        }

        /// <summary>The logger of that name, made on first request.</summary>
        internal static Logger GetLogger(string name)
        {
            string key = name ?? string.Empty;
            if (!loggers.TryGetValue(key, out Logger logger))
            {
                logger = new Logger(key);
                loggers.Add(key, logger);
            }

            return logger;
        }

        /// <summary>Every later message of every logger also goes to <paramref name="appender"/>.</summary>
        public static void AddAppender(Logger.LogDelegate appender)
        {
            if (appender != null)
            {
                appenders.Add(appender);
            }
        }

        /// <summary>Undoes one AddAppender of an equal delegate (same method and target).</summary>
        public static void RemoveAppender(Logger.LogDelegate appender)
        {
            if (appender != null)
            {
                appenders.Remove(appender);
            }
        }

        internal static void Dispatch(Logger logger, LogLevel level, string message)
        {
            foreach (Logger.LogDelegate appender in appenders.ToArray())
            {
                appender(logger, level, message);
            }
        }
    }
}
