using UnityEngine;

using WelviDor.ActionSystem.Component;

namespace WelviDor.ActionSystem.Trigger
{
    /// <summary>
    /// Base of the trigger interfaces a control can take part in (IMatch, IRunable, ...).
    /// </summary>
    public interface ITrigger
    {
    }

    /// <summary>
    /// None is 0, the default when no trigger is set.
    /// </summary>
    public enum TriggerType
    {
        None,

		SceneStart,
		Select,
		Tap,
		TapOnSelected,

		Match,
		NotMatch,
		MatchAll
    }
}

namespace WelviDor.ActionSystem
{
    /// <summary>
    /// Generic sender limited to ActionComponent subtypes.
    /// </summary>
    public interface IDefaultTrigger
    {
        DefaultControlAction defaultAction { get; }
        void RunDefaultAction<T>(T sender) where T : ActionComponent;
        void StopDefaultAction<T>(T sender) where T : ActionComponent;
    }
}
