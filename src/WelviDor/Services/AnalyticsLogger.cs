/*
 * Defines the analytics calls as virtual methods with empty bodies, so a concrete logger overrides
 * only what its backend supports and every other call does nothing. Analytics holds one instance
 * and forwards to it. Most parameters are optional and default to null, so callers can pass only
 * the fields they know.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelviDor.Services
{
    /// <summary>
    /// Creates a common interface to log events to various
    /// analytics loggers.
    /// </summary>
    public abstract class AnalyticsLogger : MonoBehaviour
    {
        /// <summary>
        /// Log the specified user's identifier.
        /// </summary>
        public virtual void SetUserIdentifier(string identifier)
        {
        }

        public virtual void SetUserEmail(string email)
        {
        }

        public virtual void SetUserName(string name)
        {
        }

        public virtual void SetKeyValue(string key, string value)
        {
        }

        /// <summary>
        /// Nullable value types let null mean "not given", which stays distinct from a price of 0
        /// or a success of false.
        /// </summary>
        public virtual void LogPurchase(decimal? price = null, string currency = null, bool? success = null,
            string itemName = null,
            string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
        }

        public virtual void LogAddToCart(decimal? itemPrice = null, string currency = null, string itemName = null,
            string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
        }

        /// <summary>
        /// itemCount is nullable for the same reason, so a count of 0 can still be reported.
        /// </summary>
        public virtual void LogStartCheckout(decimal? totalPrice = null, string currency = null, int? itemCount = null,
            Dictionary<string, object> customAttributes = null)
        {
        }

        /// <summary>
        /// Analytics passes only contentName, leaving the other fields null.
        /// </summary>
        public virtual void LogContentView(string contentName = null, string contentType = null,
            string contentId = null,
            Dictionary<string, object> customAttributes = null)
        {
        }

        public virtual void LogSearch(string query = null, Dictionary<string, object> customAttributes = null)
        {
        }

        public virtual void LogShare(string method = null, string contentName = null, string contentType = null,
            string contentId = null,
            Dictionary<string, object> customAttributes = null)
        {
        }

        public virtual void LogRating(int? rating = null, string contentName = null, string contentType = null,
            string contentId = null,
            Dictionary<string, object> customAttributes = null)
        {
        }

        public virtual void LogSignUp(string method = null, bool? success = null,
            Dictionary<string, object> customAttributes = null)
        {
        }

        public virtual void LogLogin(string method = null, bool? success = null,
            Dictionary<string, object> customAttributes = null)
        {
        }

        public virtual void LogInvite(string method = null, Dictionary<string, object> customAttributes = null)
        {
        }

        /// <summary>
        /// Analytics calls this for both stories and scenes, passing the id as the level and
        /// putting type, ids, names and start time in customAttributes.
        /// </summary>
        public virtual void LogLevelStart(string level = null, Dictionary<string, object> customAttributes = null)
        {
        }

        /// <summary>
        /// Analytics always passes null for score and success and sends end time and duration in
        /// seconds through customAttributes.
        /// </summary>
        public virtual void LogLevelEnd(string level = null, double? score = null, bool? success = null,
            Dictionary<string, object> customAttributes = null)
        {
        }

        /// <summary>
        /// Analytics uses this for the App Start, App Focus and App Pause events.
        /// </summary>
        public virtual void LogCustomEvent(string eventName, Dictionary<string, object> customAttributes = null)
        {
        }

        /// <summary>
        /// Crash application to test that the crash report was sent.
        /// </summary>
        public virtual void Crash()
        {
        }

        public virtual void ThrowNonFatal()
        {
        }

        /// <summary>
        /// Log the specified exception.
        /// </summary>
        /// <param name="ex">Exception to log.</param>
        public virtual void LogException(Exception ex)
        {
        }

        /// <summary>
        /// The context overloads take a UnityEngine.Object that Analytics passes through unchanged.
        /// </summary>
        public virtual void Log(object message)
        {
        }

        public virtual void Log(object message, UnityEngine.Object context)
        {
        }

        /// <summary>
        /// AnalyticsAppender reaches this method through Analytics.LogError for Error and Fatal log
        /// messages.
        /// </summary>
        public virtual void LogError(object message)
        {
        }

        public virtual void LogError(object message, UnityEngine.Object context)
        {
        }

        public virtual void LogWarning(object message)
        {
        }

        public virtual void LogWarning(object message, UnityEngine.Object context)
        {
        }
    }
}
