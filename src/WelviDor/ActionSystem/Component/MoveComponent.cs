/*
 * Base for actions that slide a control steadily along a direction given by subclasses, using a
 * relative DOTween tween that repeats every second and adds another step each loop. A
 * WorldSpace2DControl outside world space moves its rectTransform anchored position; other
 * controls move their local position. When returnToOrigin is on and the renderable goes out of
 * view, the subclass's ReturnToOrigin takes over with a second tween, and Reset kills both tweens
 * whenever the action stops.
 */
using UnityEngine;
using DG.Tweening;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    [System.Serializable]
    public abstract class MoveComponent : ActionComponent
    {
        [DefaultValue(1f)]
        public float speed = 1f;

        [DefaultValue(true)]
        public bool returnToOrigin = true;

        /// <summary>
        /// One second per loop, so speed is distance per second: speed 2 moves 2 units each second.
        /// </summary>
        protected readonly float time = 1f;

        protected Tweener tweener;
        protected Tweener returnTweener;
        protected bool isReturning;
        protected abstract Vector3 GetDirection();
        protected abstract void ReturnToOrigin();
        protected Vector3 origin { get; private set; }
        protected IRenderable renderable { get; private set; }
        protected WorldSpace2DControl w2DControl { get; private set; }

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "speed":
                    {
                        KeyValueSetter.Set(ref speed, value);
                        break;
                    }
                case "returnToOrigin":
                    {
                        bool.TryParse(value, out returnToOrigin);
                        break;
                    }
                default:
                    {
                        base.SetProperty(ref key, ref value);
                        break;
                    }
            }
        }

        public sealed override void Initialize(ObjectControl control)
        {
            base.Initialize(control);
            if (this.control && this.control is IRenderable r)
            {
                renderable = r;
                w2DControl = r as WorldSpace2DControl;
                // Origin is saved here for Deinitialize to restore; a control that is not
                // IRenderable gets no origin, renderable or reset here.
                origin = Is2DControl() ? w2DControl.rectTransform.anchoredPosition : this.control.transform.localPosition;
                Reset();
            }
        }

        public sealed override void Deinitialize()
        {
            base.Deinitialize();
            if (Is2DControl()) w2DControl.rectTransform.anchoredPosition = origin;
            else if (control) control.transform.localPosition = origin;
        }

        protected sealed override void OnStart()
        {
            if (tweener == null)
            {
                // Origin is retaken when a run begins, not when a paused run goes on, so the
                // return target is where this run began.
                origin = Is2DControl() ? w2DControl.rectTransform.anchoredPosition : control.transform.localPosition;
                tweener = Is2DControl() ? (Tweener)w2DControl.rectTransform.DOAnchorPos(GetDirection(), time) : control.transform.DOLocalMove(GetDirection(), time);
                // Manual update means the tween only advances when DOTween's manual update is
                // driven, not on its own each frame; incremental endless loops keep adding the
                // step instead of snapping back.
                tweener.SetRelative().SetLoops(-1, LoopType.Incremental).SetDelay(delay).SetUp(Ease.Linear).SetUpdate(UpdateType.Manual);
            }
            else
            {
                // Resuming after a pause keeps the tween and only refreshes its step, since the
                // direction may have changed.
                tweener.ChangeEndValue(GetDirection(), time);
            }
            tweener.Pause();
            if (!isReturning) tweener.Play();
            else returnTweener?.Play();
        }


        protected sealed override void OnStop()
        {
            Reset();
        }

        protected sealed override void OnPause()
        {
            if (!isReturning)
            {
                tweener?.Pause();
            }
            else
            {
                returnTweener?.Pause();
            }
        }


        protected sealed override void OnUpdate(ref float deltaTime)
        {
            // isReturning makes this fire once; the return tween then ends the action through
            // Complete.
            if (returnToOrigin && !isReturning && !renderable.IsVisible())
            {
                ReturnToOrigin();
                return;
            }
        }

        protected void Reset()
        {
            isReturning = false;
            returnTweener?.Kill();
            returnTweener = null;
            tweener?.Kill();
            tweener = null;
        }

        protected bool Is2DControl()
        {
            return w2DControl && !w2DControl.isWorldSpace;
        }
    }
}
