/*
 * An action state that runs all of its components at once instead of one after another. Initialize
 * removes null entries and initializes the rest, and Run starts every component with its index and
 * the completion callback. The typed Run and Stop overloads restart or stop only the components of
 * one type, and only while the state is playing. Enable and Disable only change the progress flag.
 */
using WelviDor.ActionSystem.Component;
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using System;

namespace WelviDor.ActionSystem
{
    [Serializable]
    public class DefaultControlAction : ActionState
    {
        /// <summary>
        /// The null array is cast so that the call resolves to the base constructor that takes
        /// components.
        /// </summary>
        public DefaultControlAction() : base((ActionComponent[])null) { }
        public DefaultControlAction(params ActionComponent[] components) :base(Guid.NewGuid(), components)
        {
        }
        public DefaultControlAction(Guid id, params ActionComponent[] components) : base(id, components)
        {
        }

        /// <summary>
        /// True if any component is a T or derives from it.
        /// </summary>
        public bool Contains<T>() where T : ActionComponent
        {
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is T)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Compares with ==, so the argument must be the same element held in the list.
        /// </summary>
        public bool Contains(ActionComponent component)
        {
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] == component)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Changes only the flag that the typed Run and Stop overloads check; no component is
        /// started.
        /// </summary>
        public void Enable()
        {
            progress = ActionProgress.Playing;
        }

        public void Disable()
        {
            progress = ActionProgress.Stop;
        }

        /// <summary>
        /// Null indices are collected during the loop and removed afterwards, from the last one
        /// back. For nulls at 1 and 3, removing 3 first leaves index 1 pointing at the right entry.
        /// </summary>
        public override void Initialize(ObjectControl control)
        {
            progress = ActionProgress.Stop;
            nullList.Clear();
            completed.Clear();

            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] == null) nullList.Add(i);
                else components[i].Initialize(control, true);
            }

            for (int i = nullList.Count - 1; i >= 0; i--)
            {
                components.RemoveAt(nullList[i]);
            }
        }

        public override void Run()
        {
            progress = ActionProgress.Playing;
            for (int i = 0; i < components.Count; i++)
            {
                // The index passed in identifies the component when it reports back through
                // OnComponentComplete.
                components[i].Start(i, OnComponentComplete);
            }
        }

        public override void Stop()
        {
            for (int i = 0; i < components.Count; i++)
            {
                components[i].Stop();
            }
            progress = ActionProgress.Stop;
        }

        public override void Pause()
        {
            for (int i = 0; i < components.Count; i++)
            {
                components[i].Pause();
            }
            progress = ActionProgress.Pause;
        }

        /// <summary>
        /// Does nothing unless the state is Playing, so a paused or stopped state cannot be partly
        /// restarted.
        /// </summary>
        public void Run<T>(T sender) where T : ActionComponent
        {
            if (progress != ActionProgress.Playing) return;

            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is T)
                {
                    components[i].Start(i, OnComponentComplete);
                }
            }
        }

        public void Stop<T>(T sender) where T : ActionComponent
        {
            if (progress != ActionProgress.Playing) return;

            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is T)
                {
                    components[i].Stop();
                }
            }
        }

        /// <summary>
        /// The override has no body, so in this class a finished component changes nothing.
        /// </summary>
        protected override void OnComponentComplete(int index)
        {
        }
    }
}
