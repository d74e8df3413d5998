/*
 * Contract for an audio component. It identifies its clip by Guid, reports whether it is valid and
 * how long it is, and plays, pauses or stops at a given volume. It may also offer an alternative
 * player.
 */
using System;
using UnityEngine;

namespace WelviDor.ActionSystem.Component
{
    public interface IAudioPlayer
    {
        IAlternativeAudioPlayer alternativePlayer { get; }

        Guid GetAudioId();
        bool IsValid();

        bool loop { get; set; }

        float length { get; }

        void PlayAudio(float volume);

        void PauseAudio();

        void StopAudio();
    }
}
