/*
 * Checks the logging paths that feed analytics: focus and pause events at start-up, NLog error and
 * fatal messages forwarded as analytics errors while warnings are dropped, and DevLogger writing
 * JSON errors and raising OnLogError only in a debug build. Static state that a test changes, such
 * as the debug flag and the event handler, is restored in a finally block.
 */
using System;
using UnityEngine;
using Xunit;

namespace WelviDor.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void J49_ApplicationFocusAndPauseAreLogged()
        {
            using (TestApp app = new TestApp())
            {
                Assert.Contains("[analytics] CustomEvent App Focus {start_time=", app.Output);
                // The pause event carries an end time and a duration, and the pattern lets the
                // duration contain digits, a decimal point, an exponent and a minus sign.
                Assert.Matches(@"\[analytics\] CustomEvent App Pause \{end_time=.*, duration=[0-9.E-]+\}", app.Output);
            }
        }

        [Fact]
        public void J50_ErrorAndFatalLogMessagesReachAnalytics()
        {
            using (TestApp app = new TestApp())
            {
                NLog.Logger logger = NLog.LoggerFactory.GetLogger("Test");
                logger.Warn("careful");
                logger.Error("broken");
                logger.Fatal("gone");
                // Warnings never reach the output, while both Error and Fatal appear as analytics
                // Error lines.
                Assert.DoesNotContain("careful", app.Output);
                Assert.Contains("[analytics] Error broken", app.Output);
                Assert.Contains("[analytics] Error gone", app.Output);
            }
        }

        [Fact]
        public void J51_DevLoggerWritesOnlyInADebugBuild()
        {
            using (TestApp app = new TestApp())
            {
                object raised = null;
                Action<object> handler = message => raised = message;
                DevLogger.OnLogError += handler;
                try
                {
                    DevLogger.LogError(7, "Type", "Method", "failed");
                    // The error is written after an ERROR prefix as JSON with code, type, method
                    // and message fields, in that order.
                    Assert.Contains("ERROR: {\"code\":7,\"type\":\"Type\",\"method\":\"Method\",\"message\":\"failed\"", app.Output);
                    Assert.NotNull(raised);
                    raised = null;
                    Debug.isDebugBuild = false;
                    string before = app.Output;
                    DevLogger.LogError("quiet");
                    DevLogger.Log("quiet");
                    // With the debug flag off, neither LogError nor Log adds any output, and the
                    // handler is not called.
                    Assert.Equal(before, app.Output);
                    Assert.Null(raised);
                }
                finally
                {
                    Debug.isDebugBuild = true;
                    DevLogger.OnLogError -= handler;
                }
            }
        }
    }
}
