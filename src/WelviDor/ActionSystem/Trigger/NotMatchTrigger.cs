/*
 * Fires the callback when the control, if it implements INotMatch, raises onNotMatch while it may
 * run; any other control leaves this trigger inert.
 */
using System;
using UnityEngine;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Trigger
{
    public class NotMatchTrigger : ActionTrigger
    {
        private INotMatch notMatch;

        public override void Initialize(ObjectControl control, Action onTriggered, Func<bool> isSuppressed, Action desuppress)
        {
            base.Initialize(control, onTriggered, isSuppressed, desuppress);
            if (!control || !(control is INotMatch)) return;

            notMatch = control as INotMatch;
        }

        public override void Enable()
        {
            // Removing the handler first keeps repeated Enable calls from attaching it twice.
            Disable();
            if (notMatch != null) notMatch.onNotMatch += OnNotMatchHandler;
        }

        public override void Disable()
        {
            if (notMatch != null) notMatch.onNotMatch -= OnNotMatchHandler;
        }

        private void OnNotMatchHandler()
        {
            if (!CanRun()) return;
            onTriggered?.Invoke();
        }
    }
}
