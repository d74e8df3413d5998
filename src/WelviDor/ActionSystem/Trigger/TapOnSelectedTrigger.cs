/*
 * Fires on the control's onTapOnSelected event. It keeps the inherited selectable setup, but its
 * Enable and Disable replace the select listener with this tap listener.
 */
using System;
using UnityEngine;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Trigger
{
    public class TapOnSelectedTrigger : SelectTrigger
    {
        ITapOnSelected tapOnSelected;

        public override void Initialize(ObjectControl control, Action onTriggered, Func<bool> isSuppressed, Action desuppress)
        {
            base.Initialize(control, onTriggered, isSuppressed, desuppress);
            tapOnSelected = control as ITapOnSelected;
        }

        public override void Enable()
        {
            Disable();
            if (tapOnSelected != null) tapOnSelected.onTapOnSelected += OnTap;
        }

        public override void Disable()
        {
            if (tapOnSelected != null) tapOnSelected.onTapOnSelected -= OnTap;
        }

        private void OnTap(GameObjectControl control)
        {
            if (!CanRun()) return;

            // A null isSuppressed counts as not suppressed. Either way desuppress runs afterwards,
            // so one suppression swallows a single tap.
            if (isSuppressed?.Invoke() != true)
            {
                onTriggered?.Invoke();
            }
            desuppress?.Invoke();
        }
    }
}
