/*
 * Spins the control endlessly by speed degrees per second on each axis with a relative,
 * incremental DOTween rotation that advances only on manual update. The tween is built paused at
 * Initialize, played by OnStart and paused by OnStop, and Deinitialize puts back the rotation
 * saved at Initialize.
 */
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    [System.Serializable]
    public class RotateComponent : ActionComponent
    {
        [DefaultValue(Default.Vector3.Zero, typeof(Vector3))]
        public Vector3 speed = Vector3.zero;

        private readonly float time = 1f;
        private Tweener tweener;
        private Quaternion origin;

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "speed":
                    {
                        // The value must parse through KeyValueParser into a key and a value, else
                        // speed is left as is.
                        if (KeyValueParser.Parse(value, out var k, out var v)) KeyValueSetter.Set(ref speed, k, v);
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
                origin = this.control.transform.localRotation;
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
            if (control) control.transform.localRotation = origin;
        }

        private void Initialize()
        {
            // A tweener from an earlier Initialize is killed so it does not keep turning.
            tweener?.Kill();
            tweener = control.transform.DOLocalRotate(speed, time).SetRelative().SetLoops(-1, LoopType.Incremental).SetDelay(delay).SetUp(Ease.Linear).SetUpdate(UpdateType.Manual);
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
            // The paused tween is replaced by a fresh paused one, so a later Start plays the new
            // tween.
            tweener?.Kill();
            Initialize();
        }
    }
}
