// Stand-in for Unity Technologies' SimpleAnimation component (global namespace): the Animation rules on an Animator's object.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Same play model as the legacy Animation stand-in: Play/CrossFade stop the other states and
/// start the named one (the fade is immediate), Stop rewinds, state times advance with frames.
/// </summary>
[RequireComponent(typeof(Animator))]
public class SimpleAnimation : MonoBehaviour, EngineComponents.ITicking
{
    public interface State
    {
        AnimationClip clip { get; }
        string name { get; }
        float speed { get; set; }
        float time { get; set; }
    }

    /// <summary>A view of one state; several views of the same state agree.</summary>
    private sealed class StateView : State
    {
        internal readonly AnimationState state;

        internal StateView(AnimationState state)
        {
            this.state = state;
        }

        public AnimationClip clip
        {
            get { return state.clip; }
        }

        public string name
        {
            get { return state.name; }
        }

        public float speed
        {
            get { return state.speed; }
            set { state.speed = value; }
        }

        public float time
        {
            get { return state.time; }
            set { state.time = value; }
        }
    }

    private AnimationPlayback m_Playback = new AnimationPlayback();
    private bool m_PlayAutomatically = true;

    public bool playAutomatically
    {
        internal get { return m_PlayAutomatically; }
        set { m_PlayAutomatically = value; }
    }

    public bool isPlaying
    {
        get { return m_Playback.isPlaying; }
    }

    public void AddState(AnimationClip clip, string name)
    {
        m_Playback.Add(clip, name);
    }

    /// <summary>Null when there is no state of that name.</summary>
    public State GetState(string name)
    {
        AnimationState state = m_Playback.Find(name);
        return state == null ? null : new StateView(state);
    }

    public IEnumerable<State> GetStates()
    {
        List<State> views = new List<State>();
        foreach (AnimationState state in m_Playback.states)
            views.Add(new StateView(state));
        return views;
    }

    /// <summary>False (with a warning) when there is no state of that name.</summary>
    public bool Play(string stateName)
    {
        return m_Playback.Play(stateName, this);
    }

    public void CrossFade(string stateName, float fadeLength)
    {
        m_Playback.Play(stateName, this);
    }

    public void Stop()
    {
        m_Playback.Stop();
    }

    public void Stop(string stateName)
    {
        m_Playback.Stop(stateName);
    }

    bool EngineComponents.ITicking.Tick(float dt)
    {
        return m_Playback.Tick(this, dt);
    }
}
