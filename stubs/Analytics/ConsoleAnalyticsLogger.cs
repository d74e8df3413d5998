// Stand-in for the analytics service: an AnalyticsLogger that prints every event it receives.
using System;
using System.Collections.Generic;
using System.Linq;
using WelviDor.Services;

namespace WelviDor.Player
{
    public class ConsoleAnalyticsLogger : AnalyticsLogger
    {
        private static void Print(string name, string subject, Dictionary<string, object> attributes = null)
        {
            string text = attributes == null ? string.Empty
                : " {" + string.Join(", ", attributes.Select(a => $"{a.Key}={a.Value}")) + "}";
            Console.Out.WriteLine($"[analytics] {name} {subject}{text}");
        }

        public override void LogContentView(string contentName = null, string contentType = null,
            string contentId = null, Dictionary<string, object> customAttributes = null)
        {
            Print("ContentView", contentName, customAttributes);
        }

        public override void LogLevelStart(string level = null, Dictionary<string, object> customAttributes = null)
        {
            Print("LevelStart", level, customAttributes);
        }

        public override void LogLevelEnd(string level = null, double? score = null, bool? success = null,
            Dictionary<string, object> customAttributes = null)
        {
            Print("LevelEnd", level, customAttributes);
        }

        public override void LogCustomEvent(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Print("CustomEvent", eventName, customAttributes);
        }

        public override void Crash()
        {
            Print("Crash", string.Empty);
        }

        public override void ThrowNonFatal()
        {
            Print("NonFatal", string.Empty);
        }

        public override void LogException(Exception ex)
        {
            Print("Exception", ex?.Message);
        }

        public override void Log(object message)
        {
            Print("Log", message?.ToString());
        }

        public override void Log(object message, UnityEngine.Object context)
        {
            Print("Log", message?.ToString());
        }

        public override void LogWarning(object message)
        {
            Print("Warning", message?.ToString());
        }

        public override void LogWarning(object message, UnityEngine.Object context)
        {
            Print("Warning", message?.ToString());
        }

        public override void LogError(object message)
        {
            Print("Error", message?.ToString());
        }

        public override void LogError(object message, UnityEngine.Object context)
        {
            Print("Error", message?.ToString());
        }
    }
}
