/*
 * Routes log output to analytics while this component is enabled: OnEnable hands Log to
 * LoggerFactory.AddAppender and OnDisable removes it again. Error and Fatal messages are sent
 * through Analytics.Instance as errors, while Warn and all other levels are dropped.
 */
using NLog;
using UnityEngine;
using LogLevel = NLog.LogLevel;

namespace WelviDor.Services
{
    public class AnalyticsAppender : MonoBehaviour
    {
        private void OnEnable()
        {
            LoggerFactory.AddAppender(Log);
        }

        private void OnDisable()
        {
            LoggerFactory.RemoveAppender(Log);
        }

        private void Log(NLog.Logger logger, LogLevel logLevel, string message)
        {
            switch (logLevel)
            {
                case LogLevel.Warn:
                {
                    break;
                }
                case LogLevel.Error:
                case LogLevel.Fatal:
                {
                    Analytics.Instance.LogError(message);
                    break;
                }
            }
        }
    }
}
