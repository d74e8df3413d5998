/*
 * A two-sided card that turns 180 degrees about its local y axis, either tweened with DOTween or
 * in one step. isFlipped records which face is showing, and isFlipping blocks new tweened flips
 * until the current one finishes; the completion handlers update both. A tap through the
 * LeanSelectable can start a flip and then raises onTap, and onFlip fires when a flip with
 * callbacks completes.
 */
using System;
using DG.Tweening;
using Lean.Touch;
using UnityEngine;

namespace WelviDor.Object
{
    public class FlipCardObject : MonoObject
    {
        [SerializeField]
        private Transform root;

        [SerializeField]
        private ObjectRoots m_frontRoots = new ObjectRoots();
        [SerializeField]
        private ObjectRoots m_backRoots  = new ObjectRoots();

        [SerializeField]
        private SpriteRenderer m_backSide;
        [SerializeField]
        private Transform      m_backContent;

        [SerializeField]
        private SpriteRenderer m_frontSide;
        [SerializeField]
        private Transform      m_frontContent;

        [SerializeField]
        private LeanSelectable leanSelectable;

        private BoxCollider m_boxCollider;

        //==============================//

        public Action<FlipCardObject> onTap;
        /// <summary>
        /// Raised only for flips with withCallbacks true, after isFlipped has been updated.
        /// </summary>
        public Action<FlipCardObject> onFlip;

        //==============================//

        public ObjectRoots  frontRoots   => m_frontRoots;
        public ObjectRoots  backRoots    => m_backRoots;

        public SpriteRenderer backSide => m_backSide;
        public Transform      backContent=> m_backContent;

        public SpriteRenderer frontSide => m_frontSide;
        public Transform      frontContent=> m_frontContent;

        public bool isFlipped { get; private set; }

        public bool flipClockwise
        {
            get => m_flipClockwise;
            set => m_flipClockwise = value;
        }

        public float flipDuration
        {
            get => m_flipDuration;
            set => m_flipDuration = value;
        }

        public bool flipOnTap
        {
            get => m_flipOnTap;
            set => m_flipOnTap = value;
        }

        [SerializeField]
        private bool  m_flipClockwise = true;
        [SerializeField]
        private float m_flipDuration  = .5f;
        [SerializeField]
        private bool  m_flipOnTap     = true;

        /// <summary>
        /// Looks up the BoxCollider on first use and caches it; Unity's null check makes it look up
        /// a destroyed collider again.
        /// </summary>
        public BoxCollider boxCollider
        {
            get
            {
                if (!m_boxCollider) m_boxCollider = GetComponent<BoxCollider>();
                return m_boxCollider;
            }
        }

        /// <summary>
        /// True from the start of a tweened flip until its completion handler runs; immediate flips
        /// never set it.
        /// </summary>
        private bool isFlipping;

        /// <summary>
        /// From the front, y gains GetRotation; from the back, it loses it. A clockwise card goes
        /// from 0 to -180 and comes back by adding 180. With withCallbacks false, onFlip is not
        /// raised.
        /// </summary>
        public void Flip(bool withCallbacks = true)
        {
            if (isFlipping) return;
            var rotation = transform.localEulerAngles;
            rotation.y += isFlipped ? -GetRotation() : GetRotation();
            var tween = transform.DOLocalRotate(rotation, m_flipDuration);
            isFlipping = true;
            if (withCallbacks) tween.onComplete += OnFlipCompleted;
            else tween.onComplete += OnFlipCompletedNoCallback;
        }

        /// <summary>
        /// Same rotation as Flip, applied in one step, with the completion handler run before
        /// returning.
        /// </summary>
        public void FlipImmediate(bool withCallbacks = true)
        {
            if (isFlipping) return;
            var rotation = transform.localEulerAngles;
            rotation.y += isFlipped ? -GetRotation() : GetRotation();
            transform.localRotation = Quaternion.Euler(rotation);
            if (withCallbacks) OnFlipCompleted();
            else OnFlipCompletedNoCallback();
        }

        /// <summary>
        /// Acts only when the back is showing; subtracting GetRotation undoes FlipToBack's turn.
        /// </summary>
        public void FlipToFront(bool withCallbacks = true)
        {
            if (isFlipping || !isFlipped) return;
            var rotation = transform.localEulerAngles;
            rotation.y -= GetRotation();
            var tween    = transform.DOLocalRotate(rotation, m_flipDuration);
            isFlipping   = true;
            if (withCallbacks) tween.onComplete += OnFlipCompleted;
            else tween.onComplete += OnFlipCompletedNoCallback;
        }
        public void FlipToFrontImmediate(bool withCallbacks = true)
        {
            if (isFlipping || !isFlipped) return;
            var rotation = transform.localEulerAngles;
            rotation.y -= GetRotation();
            transform.localRotation = Quaternion.Euler(rotation);
            if (withCallbacks) OnFlipCompleted();
            else OnFlipCompletedNoCallback();
        }

        public void FlipToBack(bool withCallbacks = true)
        {
            if (isFlipping || isFlipped) return;
            var rotation = transform.localEulerAngles;
            rotation.y += GetRotation();
            var tween = transform.DOLocalRotate(rotation, m_flipDuration);
            isFlipping = true;
            if (withCallbacks) tween.onComplete += OnFlipCompleted;
            else tween.onComplete += OnFlipCompletedNoCallback;
        }

        public void FlipToBackImmediate(bool withCallbacks = true)
        {
            if (isFlipping || isFlipped) return;
            var rotation = transform.localEulerAngles;
            rotation.y += GetRotation();
            transform.localRotation = Quaternion.Euler(rotation);
            if (withCallbacks) OnFlipCompleted();
            else OnFlipCompletedNoCallback();
        }

        /// <summary>
        /// Puts this object, the front and back roots, root, both faces and both content transforms
        /// on one layer; the base helpers skip null entries.
        /// </summary>
        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);

            SetLayer(layer, frontRoots.object3D, frontRoots.canvas3D, frontRoots.canvas2D);
            SetLayer(layer, backRoots.object3D, backRoots.canvas3D, backRoots.canvas2D);
            SetLayer(layer, root, frontSide, frontContent, backSide, backContent);
        }

        public override void Show()
        {
            Toggle(true);
        }

        public override void Hide()
        {
            Toggle(false);
        }

        /// <summary>
        /// Removes the code-added OnSelect listeners on both the old and the new selectable before
        /// adding OnSelectHandler to the new one.
        /// </summary>
        public void SetLeanSelectable(LeanSelectable leanSelectable)
        {
            if (this.leanSelectable) this.leanSelectable.OnSelect.RemoveAllListeners();
            this.leanSelectable = leanSelectable;
            if (!this.leanSelectable) return;
            this.leanSelectable.OnSelect.RemoveAllListeners();
            this.leanSelectable.OnSelect.AddListener(OnSelectHandler);
        }

        /// <summary>
        /// Affects only the two face renderers and tapping; this leaves the game object and the
        /// contents untouched.
        /// </summary>
        private void Toggle(bool value)
        {
            m_backSide.enabled   = value;
            m_frontSide.enabled  = value;
            if (leanSelectable) leanSelectable.enabled = value;
        }

        /// <summary>
        /// Clockwise cards turn by -180 degrees about y, others by +180.
        /// </summary>
        private float GetRotation() => m_flipClockwise ? -180 : 180;

        private void OnFlipCompleted()
        {
            OnFlipCompletedNoCallback();
            onFlip?.Invoke(this);
        }

        /// <summary>
        /// OnFlipCompleted calls this first, so onFlip listeners already see the new isFlipped.
        /// </summary>
        private void OnFlipCompletedNoCallback()
        {
            isFlipped  = !isFlipped;
            isFlipping = false;
        }

        /// <summary>
        /// A tap flips first, then raises onTap; onFlip follows when the tween ends. A tap during a
        /// tween skips the flip but still raises onTap.
        /// </summary>
        private void OnSelectHandler(LeanFinger finger)
        {
            if (m_flipOnTap)
            {
                Flip();
            }

            onTap?.Invoke(this);
        }

        /// <summary>
        /// OnEnable and OnDisable add and remove the tap handler, so taps are ignored while
        /// disabled.
        /// </summary>
        private void OnEnable()
        {
            if (leanSelectable)
                leanSelectable.OnSelect.AddListener(OnSelectHandler);
        }

        private void OnDisable()
        {
            if (leanSelectable)
                leanSelectable.OnSelect.RemoveListener(OnSelectHandler);
        }
    }
}
