/*
 * Base for touch gestures on a selected GameObjectControl: Initialize hooks LeanTouch finger
 * events that track whether a finger pressed the target, and DoUpdate runs the subclass's OnUpdate
 * only while a target is set, the gesture is enabled and the target isn't moving.
 */
using Lean.Touch;
using UnityEngine;
using UnityEngine.EventSystems;
using WelviDor.ControlSystem;

namespace WelviDor.Gestures {
	public abstract class Gesture : MonoBehaviour {
		
		public bool fingerOnTarget { get; private set; }
		public SceneControl scene { get; private set; }
		public GameObjectControl target { get; private set; }

		public bool isEnabled = true;

		public virtual void SetTarget(GameObjectControl target) {
			// A null target is ignored and the previous one kept; DeselectTarget clears it.
			if (!target)
				return;
			this.target = target;
		}

		public virtual void DeselectTarget() {
			target = null;
		}

		protected virtual void OnUpdate() { }

		protected virtual void OnFingerDown(LeanFinger finger) {
			// While the target moves, fingerOnTarget keeps its previous value.
			if (IsTargetMoving()) return;
			fingerOnTarget = target && target.selectable && target.selectable.SelectingFingers.Contains(finger);
		}
		protected virtual void OnFingerUp(LeanFinger finger) {
			fingerOnTarget = false;
		}

		public virtual void Initialize(SceneControl scene) {
			this.scene = scene;
			// Get called whenever a new finger touches the screen
			LeanTouch.OnFingerDown -= OnFingerDown;
			LeanTouch.OnFingerUp -= OnFingerUp;
			LeanTouch.OnFingerDown += OnFingerDown;
			LeanTouch.OnFingerUp += OnFingerUp;
		}

		public virtual void Deinitialize() {
			LeanTouch.OnFingerDown -= OnFingerDown;
			LeanTouch.OnFingerUp -= OnFingerUp;
		}

		public void DoUpdate() {
			if (!(target && isEnabled) || IsTargetMoving())
				return;
			OnUpdate();
		}

		protected bool IsTargetMoving() {
			return target && target.IsMoving();
		}

	}
}
