/*
 * Fires the callback when the control, if it implements IMatchAll, raises onMatchAll while it may
 * run; any other control leaves this trigger inert.
 */
using System;
using UnityEngine;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Trigger
{
    public class MatchAllTrigger : ActionTrigger
    {
        private IMatchAll matchAll;

        public override void Initialize(ObjectControl control, Action onTriggered, Func<bool> isSuppressed, Action desuppress)
        {
            base.Initialize(control, onTriggered, isSuppressed, desuppress);
            if (!control || !(control is IMatchAll)) return;

            matchAll = control as IMatchAll;
        }

        public override void Enable()
        {
            // Unsubscribing first means calling Enable twice still leaves only one handler
            // attached.
            Disable();
            if (matchAll != null) matchAll.onMatchAll += OnMatchAllHandler;
        }

        public override void Disable()
        {
            if (matchAll != null) matchAll.onMatchAll -= OnMatchAllHandler;
        }

        private void OnMatchAllHandler()
        {
            if (!CanRun()) return;

            onTriggered?.Invoke();
        }
    }
}
