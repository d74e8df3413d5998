// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and WrapMode: state times advance with frames, nothing is posed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Unity's values.</summary>
    public enum WrapMode
    {
        Default = 0,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public sealed class AnimationClip : Object
    {
        private float m_Length;
        private WrapMode m_WrapMode;

        /// <summary>Host factory: a clip of that name and length in seconds.</summary>
        internal AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
        {
            this.name = name ?? "";
            m_Length = Math.Max(0f, length);
            m_WrapMode = wrapMode;
        }

        /// <summary>Seconds.</summary>
        public float length
        {
            get { return m_Length; }
        }

        public WrapMode wrapMode
        {
            internal get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }
    }

    /// <summary>
    /// One clip under one name in an Animation (or SimpleAnimation). time is not wrapped (as in
    /// Unity it runs from 0 upwards); a clip whose wrap mode is Default/Once stops and rewinds when
    /// it reaches its end, Loop/PingPong/ClampForever keep playing.
    /// </summary>
    public sealed class AnimationState : TrackedReference
    {
        private AnimationClip m_Clip;
        private string m_Name;
        private float m_Speed = 1f;
        [NonSerialized]
        private float m_Time;
        [NonSerialized]
        private bool m_Enabled;

        internal AnimationState(AnimationClip clip, string name)
        {
            m_Clip = clip;
            m_Name = name;
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
            internal set { m_Clip = value; }
        }

        public string name
        {
            get { return m_Name; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        /// <summary>Seconds since the state started (not wrapped).</summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        /// <summary>True while the state plays.</summary>
        internal bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        internal float length
        {
            get { return m_Clip ? m_Clip.length : 0f; }
        }

        internal WrapMode wrapMode
        {
            get { return m_Clip ? m_Clip.wrapMode : WrapMode.Default; }
        }

        internal void Rewind()
        {
            m_Time = 0f;
        }

        internal void Advance(float dt)
        {
            if (!m_Enabled)
                return;
            m_Time += dt * m_Speed;
            WrapMode mode = wrapMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
                return;
            if ((m_Speed >= 0f && m_Time >= length) || (m_Speed < 0f && m_Time <= 0f))
            {
                m_Enabled = false;
                m_Time = 0f;
            }
        }
    }

    /// <summary>
    /// The states of an Animation or SimpleAnimation and the play/stop rules they share. Play
    /// and CrossFade stop the other states (the fade is immediate) and start the named one from
    /// its current time, without rewinding it when it already plays; Stop rewinds.
    /// </summary>
    internal sealed class AnimationPlayback
    {
        private List<AnimationState> m_States = new List<AnimationState>();

        internal IReadOnlyList<AnimationState> states
        {
            get { return m_States; }
        }

        internal AnimationState Find(string name)
        {
            if (name == null)
                return null;
            foreach (AnimationState state in m_States)
            {
                if (state.name == name)
                    return state;
            }
            return null;
        }

        internal AnimationState FindByClip(AnimationClip clip)
        {
            foreach (AnimationState state in m_States)
            {
                if (ReferenceEquals(state.clip, clip))
                    return state;
            }
            return null;
        }

        internal void Add(AnimationClip clip, string name)
        {
            if (!clip || name == null)
            {
                Debug.LogError("Adding an animation state needs a clip and a name.");
                return;
            }
            AnimationState existing = Find(name);
            if (existing != null)
            {
                existing.clip = clip;
                return;
            }
            m_States.Add(new AnimationState(clip, name));
        }

        internal void RemoveClip(AnimationClip clip)
        {
            m_States.RemoveAll(s => ReferenceEquals(s.clip, clip));
        }

        internal bool isPlaying
        {
            get
            {
                foreach (AnimationState state in m_States)
                {
                    if (state.enabled)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Plays the named state and puts owner on the frame tick; false (with a warning) when
        /// there is no state of that name.
        /// </summary>
        internal bool Play(string name, EngineComponents.ITicking owner)
        {
            AnimationState target = Find(name);
            if (target == null)
            {
                Debug.LogWarning($"The animation state {name} could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState state in m_States)
            {
                if (state != target && state.enabled)
                {
                    state.enabled = false;
                    state.Rewind();
                }
            }
            target.enabled = true;
            EngineComponents.Add(owner);
            return true;
        }

        internal void Stop()
        {
            foreach (AnimationState state in m_States)
            {
                state.enabled = false;
                state.Rewind();
            }
        }

        internal void Stop(string name)
        {
            AnimationState state = Find(name);
            if (state == null)
                return;
            state.enabled = false;
            state.Rewind();
        }

        /// <summary>
        /// The owner's frame tick: advances the playing states while the owner is active and
        /// enabled; false once the owner is destroyed or none plays.
        /// </summary>
        internal bool Tick(Behaviour owner, float dt)
        {
            if (owner.m_destroyed)
                return false;
            if (!owner.isActiveAndEnabled)
                return isPlaying;
            foreach (AnimationState state in m_States.ToArray())
                state.Advance(dt);
            return isPlaying;
        }
    }

    public class Animation : Behaviour, IEnumerable, EngineComponents.ITicking
    {
        private AnimationPlayback m_Playback = new AnimationPlayback();
        private AnimationClip m_Clip;
        private bool m_PlayAutomatically = true;

        /// <summary>The default clip (played on enable when playAutomatically is set).</summary>
        public AnimationClip clip
        {
            internal get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool playAutomatically
        {
            internal get { return m_PlayAutomatically; }
            set { m_PlayAutomatically = value; }
        }

        public bool isPlaying
        {
            get { return m_Playback.isPlaying; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Playback.Add(clip, newName);
        }

        /// <summary>Removes the clip and every state using it.</summary>
        public void RemoveClip(AnimationClip clip)
        {
            m_Playback.RemoveClip(clip);
        }

        /// <summary>False (with a warning) when there is no state of that name.</summary>
        public bool Play(string animation)
        {
            return m_Playback.Play(animation, this);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            m_Playback.Play(animation, this);
        }

        public void Stop()
        {
            m_Playback.Stop();
        }

        public void Stop(string name)
        {
            m_Playback.Stop(name);
        }

        /// <summary>The states (a snapshot, so clips can be removed while iterating).</summary>
        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(m_Playback.states).GetEnumerator();
        }

        /// <summary>Unity's animation[name].</summary>
        internal AnimationState GetState(string name)
        {
            return m_Playback.Find(name);
        }

        private void OnEnable()
        {
            if (!m_PlayAutomatically || !m_Clip)
                return;
            AnimationState state = m_Playback.FindByClip(m_Clip);
            if (state == null)
            {
                m_Playback.Add(m_Clip, m_Clip.name);
                state = m_Playback.Find(m_Clip.name);
            }
            Play(state.name);
        }

        bool EngineComponents.ITicking.Tick(float dt)
        {
            return m_Playback.Tick(this, dt);
        }
    }
}
