// Stand-in for the small Unity "NLog" logger's Logger (not NuGet NLog).
namespace NLog
{
    /// <summary>
    /// A named logger. Each message goes, with its level, to every appender registered through
    /// <see cref="LoggerFactory.AddAppender"/>.
    /// </summary>
    public class Logger
    {
        /// <summary>An appender: receives the logger, the level and the message.</summary>
        public delegate void LogDelegate(Logger logger, LogLevel logLevel, string message);

        internal Logger(string name)
        {
            this.name = name;
        }

        internal string name { get; }

        internal void Warn(string message) => Log(LogLevel.Warn, message);

        internal void Error(string message) => Log(LogLevel.Error, message);

        internal void Fatal(string message) => Log(LogLevel.Fatal, message);

        private void Log(LogLevel level, string message)
        {
            LoggerFactory.Dispatch(this, level, message);
        }
    }
}
