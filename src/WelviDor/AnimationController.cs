/*
 * Drives playback on a GameObject through whichever animation backend its hierarchy offers: a
 * legacy Animation, a SimpleAnimation, or an Animator whose controller clips are moved into a
 * newly added SimpleAnimation. The constructor probes in that order and runs the matching
 * Initialize, which fills the states map with one State per clip name. Play, CrossFade, Stop and
 * isPlaying forward to the Animation when present, else to the SimpleAnimation, and do nothing
 * when neither exists. The map is built only at construction.
 */
using System.Linq;
using UnityEngine;

namespace WelviDor
{
    public class AnimationController
    {
        /// <summary>
        /// Wraps one backend state, a legacy AnimationState or a SimpleAnimation.State, and reads
        /// and writes time and speed on it; with neither, reads give 0 and writes are dropped.
        /// </summary>
        public class State
        {
            private readonly AnimationState animationState;
            private readonly SimpleAnimation.State simpleAnimationState;

            public string name
            {
                get
                {
                    // Unity's implicit bool check makes a missing or destroyed clip give an empty
                    // name instead of throwing.
                    if (clip)
                        return clip.name;
                    
                    return string.Empty;
                }
            }

            /// <summary>
            /// Captured once in the constructor and not refreshed afterwards.
            /// </summary>
            public AnimationClip clip
            {
                get;
                private set;
            }

            public float length
            {
                get
                {
                    if (clip)
                        return clip.length;

                    return 0;
                }
            }

            public float time
            {
                get
                {
                    return GetTime();
                }
                set
                {
                    SetTime(value);
                }
            }

            public float speed
            {
                get
                {
                    return GetSpeed();
                }
                set
                {
                    SetSpeed(value);
                }
            }

            public State(AnimationState animationState)
            {
                this.animationState = animationState;
                // The implicit bool check skips a null or invalid AnimationState, leaving clip
                // null so name is empty and length is 0.
                if (this.animationState)
                    clip = this.animationState.clip;
            }

            public State(SimpleAnimation.State simpleAnimationState)
            {
                this.simpleAnimationState = simpleAnimationState;
                clip = this.simpleAnimationState?.clip;
            }

            private void SetTime(float time)
            {
                if (animationState)
                {
                    animationState.time = time;
                }
                else if (simpleAnimationState != null)
                {
                    simpleAnimationState.time = time;
                }
            }

            private float GetTime()
            {
                if (animationState)
                {
                    return animationState.time;
                }
                else if (simpleAnimationState != null)
                {
                    return simpleAnimationState.time;
                }

                return 0;
            }

            private void SetSpeed(float speed)
            {
                if (animationState)
                {
                    animationState.speed = speed;
                }
                else if (simpleAnimationState != null)
                {
                    simpleAnimationState.speed = speed;
                }
            }

            private float GetSpeed()
            {
                if (animationState)
                {
                    return animationState.speed;
                }
                else if (simpleAnimationState != null)
                {
                    return simpleAnimationState.speed;
                }

                return 0;
            }
        }

        public GameObject target
        {
            get;
            private set;
        }

        /// <summary>
        /// Builds a new array from the map keys on each call, in dictionary enumeration order.
        /// </summary>
        public string[] animationNames
        {
            get
            {
                return states.Keys.ToArray();
            }
        }

        public bool isPlaying
        {
            get
            {
                if (animation)
                    return animation.isPlaying;
                else if (simpleAnimation)
                    return simpleAnimation.isPlaying;

                return false;
            }
        }

        private readonly Animation animation;
        private readonly SimpleAnimation simpleAnimation;
        private readonly System.Collections.Generic.Dictionary<string, State> states = new System.Collections.Generic.Dictionary<string, State>();

        public AnimationController(GameObject target)
        {
            this.target = target;

            // A null or destroyed target leaves every backend null, so later calls do nothing and
            // lookups return null.
            if (!this.target)
                return;

            animation = this.target.GetComponentInChildren<Animation>();

            if (animation)
            {
                // A legacy Animation wins even when a SimpleAnimation or Animator also exists in
                // the children.
                Initialize(animation, states);
            }
            else
            {
                simpleAnimation = this.target.GetComponentInChildren<SimpleAnimation>();

                if (simpleAnimation)
                {
                    Initialize(simpleAnimation, states);
                }
                else
                {
                    // Null when the Animator, its controller or its clips are missing, which
                    // leaves no backend at all.
                    simpleAnimation = Initialize(this.target.GetComponentInChildren<Animator>(), states);
                }
            }
        }

        /// <summary>
        /// Forwards without consulting the states map, so an unknown name is left to the backend;
        /// null or empty names are ignored.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            if (string.IsNullOrEmpty(animation))
                return;

            if (this.animation)
            {
                this.animation.CrossFade(animation, fadeLength);
            }
            else if (simpleAnimation)
            {
                simpleAnimation.CrossFade(animation, fadeLength);
            }
        }

        public void Play(string animation)
        {
            if (string.IsNullOrEmpty(animation))
                return;

            if (this.animation)
            {
                this.animation.Play(animation);
            }
            else if (simpleAnimation)
            {
                simpleAnimation.Play(animation);
            }
        }

        public void Stop()
        {
            if (animation)
            {
                animation.Stop();
            }
            else if (simpleAnimation)
            {
                simpleAnimation.Stop();
            }
        }

        public void Stop(string animation)
        {
            if (string.IsNullOrEmpty(animation))
                return;

            if (this.animation)
            {
                this.animation.Stop(animation);
            }
            else if (simpleAnimation)
            {
                simpleAnimation.Stop(animation);
            }
        }

        public AnimationClip GetClip(string animation)
        {
            // The null check matters because ContainsKey throws on a null key.
            if (animation != null && states.ContainsKey(animation))
                return states[animation].clip;

            return null;
        }

        public State GetState(string stateName)
        {
            if (stateName != null && states.ContainsKey(stateName))
                return states[stateName];

            return null;
        }

        /// <summary>
        /// Rebuilds the legacy Animation so every state is named after its clip, each clip name
        /// appears once, and nothing starts on its own, since both the default clip and
        /// playAutomatically are cleared.
        /// </summary>
        private void Initialize(Animation animation, System.Collections.Generic.Dictionary<string, State> states)
        {
            states.Clear();

            animation.clip = null;
            animation.playAutomatically = false;

            System.Collections.Generic.List<AnimationClip> clips = new System.Collections.Generic.List<AnimationClip>();
            System.Collections.Generic.List<string> clipNames = new System.Collections.Generic.List<string>();

            // Clips are gathered first because removing them while enumerating the Animation would
            // alter the collection being walked.
            foreach (AnimationState state in animation)
            {
                if (clips.Exists(x => x.name.Equals(state.name)))
                    continue;

                clips.Add(state.clip);
            }

            for (int i = 0; i < clips.Count; i++)
            {
                // Removing every clip drops the old state names; a state Run holding clip run_01
                // comes back as run_01.
                animation.RemoveClip(clips[i]);
            }

            for (int i = 0; i < clips.Count; i++)
            {
                var clip = clips[i];

                if (clipNames.Exists(x => x.Equals(clip.name)))
                    continue;

                clipNames.Add(clip.name);

                // Set on the clip object itself, so the clip holds its last frame when it ends
                // instead of looping or resetting.
                clip.wrapMode = WrapMode.ClampForever;
                animation.AddClip(clip, clip.name);
            }

            foreach (AnimationState state in animation)
            {
                states.Add(state.name, new State(state));
            }
        }

        /// <summary>
        /// Adopts an existing SimpleAnimation: stops it, turns off autoplay, clears the controller
        /// of the Animator on the same GameObject, then wraps each of its states; Dictionary.Add
        /// throws if two states share a name.
        /// </summary>
        private void Initialize(SimpleAnimation simpleAnimation, System.Collections.Generic.Dictionary<string, State> states)
        {
            states.Clear();

            simpleAnimation.Stop();
            simpleAnimation.playAutomatically = false;

            var animator = simpleAnimation.GetComponent<Animator>();
            animator.runtimeAnimatorController = null;

            var animationStates = simpleAnimation.GetStates();

            foreach (var state in animationStates)
            {
                states.Add(state.name, new State(state));
            }
        }

        /// <summary>
        /// Reads the clips from the runtime controller before clearing it, since clearing first
        /// would lose them, then adds a SimpleAnimation beside the Animator with one ClampForever
        /// state per distinct clip name. Returns that component, or null with an empty map when a
        /// source is missing.
        /// </summary>
        private SimpleAnimation Initialize(Animator animator, System.Collections.Generic.Dictionary<string, State> states)
        {
            states.Clear();

            if (!animator)
                return null;

            if (!animator.runtimeAnimatorController)
                return null;

            var clips = animator.runtimeAnimatorController.animationClips;

            if (clips == null)
                return null;

            animator.runtimeAnimatorController = null;

            var animation = animator.gameObject.AddComponent<SimpleAnimation>();
            System.Collections.Generic.List<string> clipNames = new System.Collections.Generic.List<string>();

            for (int i = 0; i < clips.Length; i++)
            {
                var clip = clips[i];

                // Repeated clip names are kept once, so AddState and states.Add never see a
                // duplicate.
                if (clipNames.Exists(x => x.Equals(clip.name)))
                    continue;

                clipNames.Add(clip.name);

                clip.wrapMode = WrapMode.ClampForever;
                animation.AddState(clip, clip.name);
                var state = animation.GetState(clip.name);
                states.Add(clip.name, new State(state));
            }

            return animation;
        }
    }
}
