/*
 * Forwards app lifecycle, story, scene and log events to one serialized AnalyticsLogger, adding
 * start times and durations measured in UTC. Every forwarding call is skipped when no logger is
 * assigned, but the timing maps and appStart are still updated. A story or scene start records a
 * timestamp keyed by its id; the matching end call looks that timestamp up to compute a duration
 * in seconds, and falls back to about zero when no start was recorded. App time works the same way
 * through appStart, which is reset by Start and by every focus change and is read on pause.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelviDor.Services
{
    public class Analytics : Singleton<Analytics>
    {
        /// <summary>
        /// Unity's bool conversion on UnityEngine.Object makes each check below false both when the
        /// field is unassigned and when the assigned logger has been destroyed.
        /// </summary>
        [SerializeField] private AnalyticsLogger analyticsLogger = null;
        /// <summary>
        /// Entries are never removed, so ending the same id twice measures both durations from the
        /// latest recorded start.
        /// </summary>
        private readonly Dictionary<Guid, DateTime> levelStarts = new Dictionary<Guid, DateTime>();
        private readonly Dictionary<Guid, DateTime> sceneStarts = new Dictionary<Guid, DateTime>();
        /// <summary>
        /// Only Start and OnApplicationFocus write this field; OnApplicationPause measures its
        /// duration from it.
        /// </summary>
        private DateTime appStart;

        private void Start()
        {
            appStart = DateTime.Now.ToUniversalTime();

            if (analyticsLogger)
                analyticsLogger.LogCustomEvent("App Start", new Dictionary<string, object>
                {
                    {"start_time", appStart}
                });
        }

        /// <summary>
        /// The focus flag is not checked, so both gaining and losing focus reset the timer and log
        /// an App Focus event.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            appStart = DateTime.Now.ToUniversalTime();

            if (analyticsLogger)
                analyticsLogger.LogCustomEvent("App Focus", new Dictionary<string, object>
                {
                    {"start_time", appStart}
                });
        }

        /// <summary>
        /// The pause flag is not checked either, so pausing and resuming both log; e.g. a focus
        /// change at 10:00:00 followed by a pause at 10:05:30 reports 330 seconds.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            var endTime = DateTime.Now.ToUniversalTime();
            var duration = endTime - appStart;

            if (analyticsLogger)
                analyticsLogger.LogCustomEvent("App Pause", new Dictionary<string, object>
                {
                    {"end_time", endTime},
                    {"duration", duration.TotalSeconds}
                });
        }

        public void LogContentView(string contentName)
        {
            if (analyticsLogger)
                analyticsLogger.LogContentView(contentName);
        }

        public void LogStoryStart(Guid id, string name)
        {
            // Assigning through the indexer overwrites an earlier start for the same id instead of
            // throwing.
            levelStarts[id] = DateTime.Now.ToUniversalTime();

            if (analyticsLogger)
                analyticsLogger.LogLevelStart(id.ToString(), new Dictionary<string, object>
                {
                    {"type", "story"},
                    {"story_id", id},
                    {"story_name", name},
                    {"start_time", levelStarts[id]}
                });
        }

        public void LogStoryEnd(Guid id, string name)
        {
            // Defaulting to now means an end with no recorded start reports a duration of roughly
            // zero instead of failing on a missing key.
            var startTime = DateTime.Now.ToUniversalTime();

            if (levelStarts.ContainsKey(id))
                startTime = levelStarts[id];

            // A second read of the clock, so even the fallback case gives a small non-negative
            // duration rather than exactly zero.
            var endTime = DateTime.Now.ToUniversalTime();
            var duration = endTime - startTime;

            if (analyticsLogger)
                analyticsLogger.LogLevelEnd(id.ToString(), null, null, new Dictionary<string, object>
                {
                    {"type", "story"},
                    {"story_id", id},
                    {"story_name", name},
                    {"end_time", endTime},
                    {"duration", duration.TotalSeconds}
                });
        }

        /// <summary>
        /// Scene starts live in their own map, so a scene and a story that share a Guid do not
        /// overwrite each other's start time.
        /// </summary>
        public void LogSceneStart(Guid storyId, string storyName, Guid sceneId, string sceneName)
        {
            sceneStarts[sceneId] = DateTime.Now.ToUniversalTime();

            if (analyticsLogger)
                analyticsLogger.LogLevelStart(sceneId.ToString(), new Dictionary<string, object>
                {
                    {"type", "scene"},
                    {"story_id", storyId},
                    {"story_name", storyName},
                    {"scene_id", sceneId},
                    {"scene_name", sceneName},
                    {"start_time", sceneStarts[sceneId]}
                });
        }

        public void LogSceneEnd(Guid storyId, string storyName, Guid sceneId, string sceneName)
        {
            var startTime = DateTime.Now.ToUniversalTime();

            if (sceneStarts.ContainsKey(sceneId))
                startTime = sceneStarts[sceneId];

            var endTime = DateTime.Now.ToUniversalTime();
            var duration = endTime - startTime;

            if (analyticsLogger)
                analyticsLogger.LogLevelEnd(sceneId.ToString(), null, null, new Dictionary<string, object>
                {
                    {"type", "scene"},
                    {"story_id", storyId},
                    {"story_name", storyName},
                    {"scene_id", sceneId},
                    {"scene_name", sceneName},
                    {"end_time", endTime},
                    {"duration", duration.TotalSeconds}
                });
        }

        /// <summary>
        /// These pass-throughs add nothing and become no-ops when no logger is assigned.
        /// </summary>
        public void Crash()
        {
            if (analyticsLogger)
                analyticsLogger.Crash();
        }

        public void ThrowNonFatal()
        {
            if (analyticsLogger)
                analyticsLogger.ThrowNonFatal();
        }

        public void LogException(Exception ex)
        {
            if (analyticsLogger)
                analyticsLogger.LogException(ex);
        }

        public void Log(object message)
        {
            if (analyticsLogger)
                analyticsLogger.Log(message);
        }

        public void Log(object message, UnityEngine.Object context)
        {
            if (analyticsLogger)
                analyticsLogger.Log(message, context);
        }

        public void LogWarning(object message)
        {
            if (analyticsLogger)
                analyticsLogger.LogWarning(message);
        }

        public void LogWarning(object message, UnityEngine.Object context)
        {
            if (analyticsLogger)
                analyticsLogger.LogWarning(message, context);
        }

        public void LogError(object message)
        {
            if (analyticsLogger)
                analyticsLogger.LogError(message);
        }

        public void LogError(object message, UnityEngine.Object context)
        {
            if (analyticsLogger)
                analyticsLogger.LogError(message, context);
        }
    }
}
