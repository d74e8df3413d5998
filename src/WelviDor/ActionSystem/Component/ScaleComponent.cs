/*
 * Grows or shrinks the control's local scale by speed each second with a relative DOTween scale
 * tween that loops endlessly by loopType and advances only on manual update. The tween is built
 * paused at Initialize, played by OnStart and paused by OnStop, and Deinitialize puts back the
 * scale saved at Initialize.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    [System.Serializable]
    public class ScaleComponent : ActionComponent
    {
        [DefaultValue(Default.Vector3.Zero, typeof(Vector3))]
        public Vector3 speed = Vector3.zero;
        [DefaultValue(typeof(LoopType), "Incremental")]
        public LoopType loopType = LoopType.Incremental;
        
        private Tweener tweener;
        private Vector3 origin;
        private readonly float time = 1f;

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "speed":
                    {
                        if (KeyValueParser.Parse(value, out var k, out var v)) KeyValueSetter.Set(ref speed, k, v);
                        break;
                    }
                case "loopType":
                    {
                        // Enum.TryParse writes the enum's zero value on failure, not the
                        // Incremental default.
                        Enum.TryParse(value, out loopType);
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
            if (this.control)
            {
                origin = this.control.transform.localScale;
                if (Mathf.Approximately(speed.x, 0f) && Mathf.Approximately(speed.y, 0f) && Mathf.Approximately(speed.z, 0f))
                {
                    tweener?.Kill();
                    tweener = null;
                }
                Initialize();
            }
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
            if (control) control.transform.localScale = origin;
        }

        private void Initialize()
        {
            // A tweener from an earlier Initialize is killed so it does not keep scaling.
            tweener?.Kill();
            tweener = control.transform.DOScale(speed, time).SetRelative().SetLoops(-1, loopType).SetDelay(delay).SetUp(Ease.Linear).SetUpdate(UpdateType.Manual);
            tweener.Pause();
        }

        protected override void OnStart()
        {
            tweener?.Play();
        }

        protected override void OnStop()
        {
            tweener?.Pause();
        }

        protected override void OnPause()
        {
            tweener?.Kill();
            // OnPause swaps in a fresh paused tween, so the next Start plays that one.
            Initialize();
        }
    }
}
