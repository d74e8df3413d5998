/*
 * Raises onDeselect 0.1 seconds after the button loses selection, unless the constraint object
 * holds the selection by then. Each deselect schedules a delayed call on the main thread, kept in
 * a shared CompositeDisposable. A new selection clears it and cancels any pending call, so moving
 * away and back within the delay fires nothing.
 */
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WelviDor.UI
{
    public class SelectableToggleButton : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private GameObject constraint;
        [SerializeField] private UnityEvent onDeselect = new UnityEvent();

        private CompositeDisposable disposables = new CompositeDisposable();


        public void OnSelect(BaseEventData eventData)
        {
            disposables.Clear();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            // Observable.Start runs DoDeselect once after the delay; holding the subscription in
            // disposables lets OnSelect or OnDestroy cancel it.
            Observable
                .Start(DoDeselect, System.TimeSpan.FromSeconds(0.1f), Scheduler.MainThread)
                .Subscribe()
                .AddTo(disposables);
        }

        /// <summary>
        /// A deselect still pending when the button goes away is dropped.
        /// </summary>
        private void OnDestroy()
        {
            disposables.Clear();
        }

        private void DoDeselect()
        {
            GameObject go = EventSystem.current.currentSelectedGameObject;
            // Compared by instance ID; when the constraint is selected after the delay, the button
            // is treated as still selected.
            if (go && go.GetInstanceID() == constraint.GetInstanceID()) return;

            onDeselect.Invoke();
        }
    }
}
