/*
 * Base for triggers. Initialize stores the owning control as the run gate, along with the fire,
 * suppression and desuppress callbacks that subclasses invoke. Enable and Disable are empty hooks
 * that subclasses override to subscribe and unsubscribe, and CanRun asks the control whether it
 * may run.
 */
using System;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Trigger
{
    public class ActionTrigger
    {
        IRunable runable;

        protected Action onTriggered { get; private set; }

        protected Func<bool> isSuppressed { get; private set; }

        protected Action desuppress { get; private set; }

        public virtual void Initialize(ObjectControl control, Action onTriggered, Func<bool> isSuppressed, Action desuppress)
        {
            runable = control;
            this.onTriggered = onTriggered;
            this.isSuppressed = isSuppressed;
            this.desuppress = desuppress;
        }

        public virtual void Deinitialize()
        {
            // Only the fire callback is cleared; isSuppressed and desuppress stay set.
            onTriggered = null;
        }

        public virtual void Enable()
        {
        }

        public virtual void Disable()
        {
        }

        protected virtual bool CanRun()
        {
            return runable != null && runable.CanRun();
        }
    }
}
