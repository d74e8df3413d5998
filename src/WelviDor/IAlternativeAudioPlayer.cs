/*
 * Contract for an outside audio player. Here id names one playback, which PauseAudio and StopAudio
 * then act on, while audioId names the clip played and measured.
 */
using System;

namespace WelviDor
{
    public interface IAlternativeAudioPlayer
    {
        void PlayAudio(Guid id, Guid audioId, float volume);
        
        void PauseAudio(Guid id);
        
        void StopAudio(Guid id);

        float GetAudioDuration(Guid audioId);
    }
}
