/*
 * Moves only the incoming scene, from the edge picked by direction to the origin over duration,
 * and leaves the outgoing scene where it is. The direction comes from JSON or from SetProperty.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace WelviDor.TransitionSystem
{
    [Serializable]
    public class SlideTransition : SceneTransition
    {
        [DefaultValue(TransitionDirection.RightToLeft), JsonConverter(typeof(Newtonsoft.Json.EnumConverter<TransitionDirection>))]
        public TransitionDirection direction;

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case nameof(direction):
                    Enum.TryParse(value, out direction);
                    break;
                default:
                    base.SetProperty(ref key, ref value);
                    break;
            }
        }

        protected override void OnRun()
        {
            // With only an outgoing scene there is nothing to move, so the transition just waits
            // out duration before completing.
            if (!toScene)
            {
                OnRunDefault();
                return;
            }

            toScene.rectTransform.anchoredPosition = direction.ToStartPosition(sizeDelta);
            Init(toScene.rectTransform.DOAnchorPos(UnityEngine.Vector2.zero, duration));
        }
    }
}
