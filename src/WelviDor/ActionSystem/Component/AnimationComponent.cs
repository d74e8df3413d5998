/*
 * Plays one named clip on the object's animator as an action. Settings arrive as string key/value
 * pairs. Initialize resolves the clip state and sets the action's duration from the play mode.
 * OnStart then starts the clip, cross-fading when something is already playing; OnUpdate restarts
 * looping clips at their end, and OnStop and OnPause halt it. Every later call uses the animator
 * and clip state found in Initialize, so Initialize must run first; if either is missing, OnStart
 * stops the action at once and OnUpdate does nothing.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using Newtonsoft.Json;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    [Serializable]
    public class AnimationComponent : ActionComponent
    {
        [DefaultValue("")]
        public string animationName = string.Empty;

        [DefaultValue(1.0f)]
        public float speed = 1.0f;

        [DefaultValue(0.2f)]
        public float blendDuration = 0.2f;

        [DefaultValue(typeof(PlayMode), "Once")]
        [JsonConverter(typeof(Newtonsoft.Json.EnumConverter<PlayMode>))]
        public PlayMode playMode = PlayMode.Once;

        private IAnimator animator;
        private AnimationController.State animationState;

        /// <summary>
        /// Null whenever the control is not an IAnimator, which is why the other methods check it
        /// through HasValidAnimation.
        /// </summary>
        private AnimationController animationController
        {
            get
            {
                return animator?.animationController;
            }
        }

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case nameof(animationName):
                    if (value != null) animationName = value;
                    break;
                case nameof(speed):
                    KeyValueSetter.Set(ref speed, value);
                    break;
                case nameof(blendDuration):
                    KeyValueSetter.Set(ref blendDuration, value);
                    break;
                case nameof(playMode):
                    // If parsing fails, TryParse writes the enum's zero value, so an unrecognized
                    // string replaces the current mode instead of keeping it.
                    Enum.TryParse(value, out playMode);
                    break;
                default:
                    base.SetProperty(ref key, ref value);
                    break;
            }
        }

        public override void Initialize(WelviDor.ControlSystem.ObjectControl control)
        {
            base.Initialize(control);
            if (!this.control || !(this.control is IAnimator)) return;

            animator = (this.control as IAnimator);
            if (string.IsNullOrEmpty(animationName)) return;

            animationState = animationController?.GetState(animationName);
            if (animationState == null) return;

            // Once uses the clip's length as the action's duration and Loop uses -1; LoopOnce
            // leaves duration as the base set it.
            switch (playMode)
            {
                case PlayMode.Once:
                    duration = animationState.length;
                    break;
                case PlayMode.Loop:
                    duration = -1;
                    break;
            }
        }

        protected override void OnStart()
        {
            if (!HasValidAnimation())
            {
                Stop();
                return;
            }

            // Speed is set on the clip state, so it applies whichever of the two start paths below
            // is taken.
            animationState.speed = speed;
            if (animationController.isPlaying)
            {
                animationController.CrossFade(animationState.name, blendDuration);
            }
            else
            {
                animationController.Play(animationState.name);
            }
        }

        protected override void OnStop()
        {
            // stop animation only when default action is not defined OR when default action is not animation action
            // to prevent animation collison
            if (!(defaultTrigger?.defaultAction != null && !defaultTrigger.defaultAction.Contains(this)) || !defaultTrigger.defaultAction.Contains<AnimationComponent>())
            {
                // Traced, the clip is left running only when a default action exists,
                // Contains(this) is false and Contains<AnimationComponent>() is true; in every
                // other case it is stopped here.
                if (HasValidAnimation()) animationController.Stop(animationState.name);
                animator?.Stop();
            }
        }

        protected override void OnPause()
        {
            // Pausing stops the clip exactly as OnStop does, including the default-action check.
            OnStop();
        }

        protected override void OnUpdate(ref float deltaTime)
        {
            if (!HasValidAnimation()) return;

            // Once has no case here, so a one-shot clip stays at its end; both looping modes
            // rewind by calling Stop and then Play.
            if (animationState.time >= animationState.length)
            {
                switch (playMode)
                {
                    case PlayMode.LoopOnce:
                    case PlayMode.Loop:
                        animationController.Stop(animationState.name);
                        animationController.Play(animationState.name);
                        break;
                }
            }
        }

        private bool HasValidAnimation()
        {
            return animationController != null && animationState != null;
        }
    }
}
