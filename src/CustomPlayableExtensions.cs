using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Set current time to the PlayableDirector
/// https://forum.unity.com/threads/resetting-timeline-playback.653830/
/// </summary>
public static class CustomPlayableExtensions
{
    /// <summary>
    /// SetTime is called twice on purpose, and removing the second call changes how the reset takes
    /// effect. The duplicate call is part of the behaviour.
    /// </summary>
    public static void ResetTime(this Playable playable, float time)
    {
        playable.SetTime(time);
        playable.SetTime(time);
    }
}
