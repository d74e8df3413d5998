/*
 * Wraps a serialized AudioSource so that playback, looping, volume and position are driven through
 * one object, and caches values for each clip assigned through the clip property. Assigning a clip
 * recomputes the sample count, the reciprocal of the clip frequency and the formatted total
 * length. The timeSamples clamp, time and both time strings then reuse those cached values. Show
 * and Hide enable or disable the source together with the optional icon.
 */
using System;
using UnityEngine;

namespace WelviDor.Object
{
    public class AudioObject : MonoObject
    {
        [SerializeField] AudioSource m_audioSource;
        [SerializeField] GameObject icon;

        const string ZeroTimeString = "00:00:00:000";
        /// <summary>
        /// Hours, minutes and seconds print as two digits and milliseconds as three, so 75.5
        /// seconds formats as 00:01:15:500.
        /// </summary>
        const string TimeStringFormat = "{0:D2}:{1:D2}:{2:D2}:{3:D3}";

        protected AudioSource audioSource => m_audioSource;

        public AudioClip clip
        {
            get { return audioSource.clip; }
            set
            {
                audioSource.clip = value;
                // The cache is refreshed from audioSource.clip, not from value; assigning the
                // source's clip directly skips this and leaves samples, inversedFrequency and
                // totalTimeString stale.
                InitAudioClip(audioSource.clip);
            }
        }

        public bool isPlaying => audioSource.isPlaying;

        public bool loop
        {
            get { return audioSource.loop; }
            set { audioSource.loop = value; }
        }

        public float volume
        {
            get { return audioSource.volume; }
            set { audioSource.volume = value; }
        }

        public int timeSamples
        {
            get { return audioSource.timeSamples; }
            // Writes are clamped to 0..samples; with no clip cached, samples is 0 and every write
            // lands at 0.
            set { audioSource.timeSamples = Mathf.Clamp(value, 0, samples); }
        }

        public float inversedFrequency { get; private set; }

        public string totalTimeString { get; private set; } = ZeroTimeString;

        public string currentTimeString => ToTimeString(time);

        /// <summary>
        /// Samples times 1/frequency gives seconds, so 88200 samples at 44100 Hz is 2.0; it is 0
        /// when no clip is cached.
        /// </summary>
        public float time => audioSource.timeSamples * inversedFrequency;

        int samples = 0;

        public override void Show()
        {
            audioSource.enabled = true;
            ShowIcon();
        }

        public override void Hide()
        {
            audioSource.enabled = false;
            HideIcon();
        }

        public void ShowIcon()
        {
            if (icon) icon.SetActive(true);
        }

        public void HideIcon()
        {
            if (icon) icon.SetActive(false);
        }

        public void SetIconPosition(Vector3 position)
        {
            icon.transform.position = position;
        }

        public void Play()
        {
            if (!audioSource.clip) return;
            audioSource.Play();
        }

        public void Pause()
        {
            if (!audioSource.clip) return;
            audioSource.Pause();
        }
        public void Stop()
        {
            if (!audioSource.clip) return;
            audioSource.Stop();
            // Rewinds the position so a later Play starts from the beginning.
            audioSource.timeSamples = 0;
        }

        public override void Clean()
        {
            DestroyImmediate(icon);
        }

        string ToTimeString(float seconds)
        {
            // Zero, which is what time returns when no clip is cached, skips formatting and
            // returns the constant.
            if (seconds <= 0.0f)
                return ZeroTimeString;

            var timespan = TimeSpan.FromSeconds(seconds);
            return string.Format(TimeStringFormat,
                timespan.Hours,
                timespan.Minutes,
                timespan.Seconds,
                timespan.Milliseconds
            );
        }

        void InitAudioClip(AudioClip clip)
        {
            if (clip)
            {
                samples = clip.samples;
                inversedFrequency = 1.0f / clip.frequency;
                totalTimeString = ToTimeString(clip.length);
            }
            else
            {
                samples = 0;
                inversedFrequency = 0.0f;
                totalTimeString = ZeroTimeString;
            }
        }
    }
}
