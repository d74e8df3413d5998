/*
 * Fires when a tap on the selectable ends. It listens to OnDeselect if the selectable deselects on
 * release and to OnSelectUp otherwise, with the same suppression handling as the selected-tap
 * trigger.
 */
using Lean.Touch;

namespace WelviDor.ActionSystem.Trigger
{
    public class TapTrigger : SelectTrigger
    {
        public override void Enable()
        {
            Disable();
            if (!selectable) return;

            if (selectable.DeselectOnUp) selectable.OnDeselect.AddListener(OnTap);
            else selectable.OnSelectUp.AddListener(OnTap);
        }

        public override void Disable()
        {
            if (!selectable) return;
            // Both listeners are removed, so changing DeselectOnUp between enables leaves none
            // behind.
            selectable.OnDeselect.RemoveListener(OnTap);
            selectable.OnSelectUp.RemoveListener(OnTap);
        }

        private void OnTap(LeanFinger finger)
        {
            DoOnTap();
        }

        /// <summary>
        /// Two overloads exist to match the argument-less OnDeselect signature and the LeanFinger
        /// OnSelectUp signature.
        /// </summary>
        private void OnTap() 
        {
            DoOnTap();
        }

        private void DoOnTap() 
        {
            if (!CanRun()) return;
            if (isSuppressed?.Invoke() != true)
            {
                onTriggered?.Invoke();
            }
            desuppress?.Invoke();
        }
    }
}
