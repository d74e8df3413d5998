/*
 * Fires the callback when the control, if it implements IMatch, raises onMatch while it may run;
 * any other control leaves this trigger inert.
 */
using System;
using UnityEngine;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Trigger
{
    public class MatchTrigger : ActionTrigger
    {
        private IMatch match;

        public override void Initialize(ObjectControl control, Action onTriggered, Func<bool> isSuppressed, Action desuppress)
        {
            base.Initialize(control, onTriggered, isSuppressed, desuppress);
            if (!control || !(control is IMatch)) return;

            match = control as IMatch;
        }

        public override void Enable()
        {
            // Removing the handler first keeps repeated Enable calls from attaching it twice.
            Disable();
            if (match != null) match.onMatch += OnMatchHandler;
        }

        public override void Disable()
        {
            if (match != null) match.onMatch -= OnMatchHandler;
        }

        private void OnMatchHandler()
        {
            if (!CanRun()) return;

            onTriggered?.Invoke();
        }
    }
}
