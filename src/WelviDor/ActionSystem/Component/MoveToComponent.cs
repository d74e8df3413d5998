/*
 * Builds one DOTween sequence in Initialize, an optional look-at turn followed by the move, and
 * keeps it paused until the base class's Start, Pause and Stop call the hooks that play, pause or
 * finish it. The sequence is built from autoTurn, turnDuration, toPosition and duration as they
 * are at Initialize, so later SetProperty changes reach it only after Initialize runs again. The
 * base Update ends the action once elapsed time passes totalDuration, which includes the turn
 * time.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    /// <summary>
    /// Moves the control to toPosition over duration, optionally turning toward it first.
    /// </summary>
    [System.Serializable]
    public class MoveToComponent : ActionComponent
    {
        [DefaultValue(false)]
        public bool autoTurn = false;

        [DefaultValue(0f)]
        public float turnDuration = 0f;

        /// <summary>
        /// This is a target position, local or anchored, not an offset, because the move tweens are
        /// not set relative.
        /// </summary>
        [DefaultValue(Default.Vector3.Zero, typeof(Vector3))]
        public Vector3 toPosition = Vector3.zero;

        /// <summary>
        /// Recorded at Initialize and written back by Deinitialize.
        /// </summary>
        private Vector3 origin;
        private WorldSpace2DControl w2DControl;
        /// <summary>
        /// Stays null for targets that are not GameObjectControl, so the null-conditional calls in
        /// the hooks do nothing.
        /// </summary>
        private Sequence tween;

        protected override float totalDuration
        {
            get
            {
                if (!m_totalDuration.HasValue)
                {
                    // Turn time adds to the total when the control turns, e.g. duration 2, delay 1,
                    // turn 0.5 gives 3.5.
                    m_totalDuration = duration < 0 ? -1 : duration + delay + (autoTurn ? turnDuration : 0f);
                }
                return m_totalDuration.Value;
            }
        }

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "autoTurn":
                    {
                        bool.TryParse(value, out autoTurn);
                        break;
                    }
                case "turnDuration":
                    {
                        KeyValueSetter.Set(ref turnDuration, value);
                        break;
                    }
                case "toPosition":
                    {
                        // Only a value that KeyValueParser accepts changes toPosition; any other
                        // value leaves it unchanged.
                        if (KeyValueParser.Parse(value, out var k, out var v)) KeyValueSetter.Set(ref toPosition, k, v);
                        break;
                    }
                default:
                    {
                        base.SetProperty(ref key, ref value);
                        break;
                    }
            }
        }

        public override void Initialize(ObjectControl control)
        {
            base.Initialize(control);
            // Only GameObjectControl targets get a tween; others leave it null and the playback
            // calls do nothing.
            if (!this.control || !(this.control is GameObjectControl)) return;
            // A negative turn time is clamped, so -1 becomes an instant turn.
            if (turnDuration < 0) turnDuration = 0f;
            if (this.control)
            {
                w2DControl = this.control as WorldSpace2DControl;
                if (w2DControl)
                {
                    // 2D controls never turn, and screen-space ones ignore z.
                    autoTurn = false;
                    if (!w2DControl.isWorldSpace) toPosition.z = 0f;
                }
                origin = Is2DControl() ? w2DControl.rectTransform.anchoredPosition : this.control.transform.localPosition;
                tween = DOTween.Sequence();

                if (autoTurn)
                    tween.Append(this.control.transform.DOLookAt(toPosition, turnDuration).SetUp(Ease.Linear));
                // A negative duration becomes an instant move inside the sequence.
                var moveDuration = duration < 0 ? 0 : duration;
                tween.Append(Is2DControl() ? (Tween)w2DControl.rectTransform.DOAnchorPos(toPosition, moveDuration).SetUp(Ease.Linear) : this.control.transform.DOLocalMove(toPosition, moveDuration).SetUp(Ease.Linear));
                // DOTween sequences play on their own by default, so this holds the move until
                // OnStart.
                tween.Pause();
            }
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
            // base.Deinitialize stops the action, and OnStop completes the sequence at toPosition;
            // only then is origin written back, so the object ends where it started.
            if (Is2DControl()) w2DControl.rectTransform.anchoredPosition = origin;
            else if (control) control.transform.localPosition = origin;
        }

        protected override void OnStart()
        {
            // Play resumes from the point where OnPause left the sequence.
            tween?.Play();
        }

        protected override void OnStop()
        {
            tween?.Pause();
            // Stopping jumps the sequence to its end, leaving the object at toPosition.
            tween?.Complete();
        }

        protected override void OnPause()
        {
            // Unlike OnStop, this leaves the object mid-move.
            tween?.Pause();
        }

        private bool Is2DControl()
        {
            return w2DControl && !w2DControl.isWorldSpace;
        }
    }
}
