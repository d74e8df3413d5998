// Stand-in for the small Unity "NLog" logger's LogLevel (not NuGet NLog).
namespace NLog
{
    public enum LogLevel
    {
        Warn,
        Error,
        Fatal
    }
}
