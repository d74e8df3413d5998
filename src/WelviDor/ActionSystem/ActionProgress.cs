/*
 * Playback state of an action: stopped, playing or paused.
 */
using UnityEngine;

namespace WelviDor.ActionSystem
{
    public enum ActionProgress
    {
        Stop,
        Playing,
        Pause
    }
}
