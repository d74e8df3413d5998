/*
 * Fires when the control's LeanSelectable is selected. Initialize makes a GameObjectControl
 * interactable and selectable and keeps its selectable; any other control yields none, and then
 * Enable and Disable do nothing. The tap triggers reuse this setup.
 */
using System;
using UnityEngine;
using Lean.Touch;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Trigger
{
    public class SelectTrigger : ActionTrigger
    {
        protected LeanSelectable selectable { get; private set; }

        public override void Initialize(ObjectControl control, Action onTriggered, Func<bool> isSuppressed, Action desuppress)
        {
            base.Initialize(control, onTriggered, isSuppressed, desuppress);
            selectable = GetSelectable(control);
        }

        public override void Enable()
        {
            Disable();
            if (!selectable) return;

            selectable.OnSelect.AddListener(OnSelect);
        }

        public override void Disable()
        {
            if (!selectable) return;
            selectable.OnSelect.RemoveListener(OnSelect);
        }

        private LeanSelectable GetSelectable(ObjectControl control)
        {
            if (!(control is GameObjectControl)) return null;

            var gameObjectControl = control as GameObjectControl;
            // Making the control interactable happens as a side effect of Initialize, before any
            // listener is attached.
            gameObjectControl.interactable = true;
            gameObjectControl.MakeSelectable();
            return gameObjectControl.selectable;
        }

        private void OnSelect(LeanFinger finger)
        {
            if (!CanRun()) return;
            // Fires only while the selectable still reports itself as selected.
            if (selectable && !selectable.IsSelected) return;

            onTriggered?.Invoke();
        }
    }
}
