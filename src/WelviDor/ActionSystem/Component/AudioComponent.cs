/*
 * Plays audio from a player found by customTargetId in the own control's scene, turning the play
 * mode into a loop flag and an action duration at Initialize. Once sets duration to the clip
 * length so the action ends with the clip, and Loop sets it to -1 so it never ends by time.
 * OnUpdate restarts playback whenever its own running time passes the clip length in Loop and
 * CustomDuration modes.
 */
using System;
using Newtonsoft.Json;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    [System.Serializable]
    public class AudioComponent : ActionComponent
    {
        [DefaultValue(1f)]
        public float volume = 1;

        [JsonConverter(typeof(EnumConverter<PlayMode>))]
        [DefaultValue(typeof(PlayMode), nameof(PlayMode.Once))]
        public PlayMode playMode = PlayMode.Once;

        private IAudioPlayer audioPlayer;
        private float audioDuration = 0f;
        private float runningTime = 0f;

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "volume":
                    {
                        KeyValueSetter.Set(ref volume, value);
                        break;
                    }
                case "playMode":
                    {
                        // Enum.TryParse writes the zero value on failure, which is Once.
                        Enum.TryParse(value, out playMode);
                        break;
                    }
                default:
                    {
                        base.SetProperty(ref key, ref value);
                        break;
                    }
            }
        }

        public override void Initialize(ObjectControl control)
        {
            base.Initialize(control);

            // Without a target id no player is looked up here, so a player is only ever set
            // through a target id.
            if (customTargetId == null) return;
            // The player may sit inside a scene control (a text-audio's audio), which the base
            // lookup does not reach, so it is found from the own control's scene.
            if (!control) return;
            var scene = control.GetParent<SceneControl, StoryControl>();
            if (!scene) return;
            audioPlayer = scene.Find(customTargetId.Value) as IAudioPlayer;
            if (audioPlayer == null) return;

            runningTime = 0f;
            audioDuration = 0f;
            if (audioPlayer.IsValid())
            {
                audioDuration = audioPlayer.length;
            }
            else if (audioPlayer.alternativePlayer != null)
            {
                // When the player itself is not valid, the length comes from its alternative
                // player, keyed by the player's audio id.
                audioDuration = audioPlayer.alternativePlayer.GetAudioDuration(audioPlayer.GetAudioId());
                runningTime = 0f;
            }

            switch (playMode)
            {
                case PlayMode.Once:
                    {
                        audioPlayer.loop = false;
                        duration = audioDuration;
                        break;
                    }
                case PlayMode.Loop:
                    {
                        audioPlayer.loop = true;
                        duration = -1;
                        break;
                    }
                case PlayMode.CustomDuration:
                    {
                        // Looping is needed when the action may outlast the clip: with clip length
                        // 4, duration 10 loops and duration 3 does not; a negative duration loops
                        // too.
                        audioPlayer.loop = duration < 0 || duration > audioDuration;
                        break;
                    }
            }
        }

        protected override void OnStart()
        {
            if (!IsValid())
            {
                Stop();
                return;
            }
            runningTime = 0f;
            // Settings.Volume scales the component volume, so 0.5 times 0.8 plays at 0.4.
            audioPlayer.PlayAudio(volume * Settings.Volume);
        }

        protected override void OnStop()
        {
            if (!IsValid()) return;

            audioPlayer.StopAudio();
        }

        protected override void OnPause()
        {
            if (!IsValid()) return;
            audioPlayer.PauseAudio();
        }

        protected override void OnUpdate(ref float deltaTime)
        {
            runningTime += deltaTime;
            // runningTime only grows from deltas passed to OnUpdate, which begin after the delay;
            // past the clip length, Loop and CustomDuration replay from the start, and every mode
            // resets the counter.
            if (runningTime > audioDuration)
            {
                switch (playMode)
                {
                    case PlayMode.Loop:
                    case PlayMode.CustomDuration:
                        {
                            OnStart();
                            break;
                        }
                }
                runningTime = 0f;
            }
        }

        private bool IsValid()
        {
            return audioPlayer != null && (audioPlayer.IsValid() || audioPlayer.alternativePlayer != null);
        }
    }
}
