/*
 * Moves the incoming scene in from one edge while the outgoing scene leaves by the opposite edge,
 * both over duration in one sequence. The direction field picks the edges, and the sizeDelta given
 * to Run sets the distance.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using UnityEngine;

namespace WelviDor.TransitionSystem
{
    [Serializable]
    public class PushTransition : SceneTransition
    {
        [DefaultValue(TransitionDirection.RightToLeft), JsonConverter(typeof(Newtonsoft.Json.EnumConverter<TransitionDirection>))]
        public TransitionDirection direction;
        
        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case nameof(direction):
                    // An unparseable value leaves direction at the enum's zero value, which
                    // TryParse assigns on failure, rather than at the previous setting.
                    Enum.TryParse(value, out direction);
                    break;
                default:
                    base.SetProperty(ref key, ref value);
                    break;
            }
        }

        protected override void OnRun()
        {
            var sequence = DOTween.Sequence();

            if (toScene)
            {
                // For RightToLeft and a width of 800, toScene starts at (800, 0) and moves to
                // zero, while fromScene moves from zero to (-800, 0).
                toScene.rectTransform.anchoredPosition = direction.ToStartPosition(sizeDelta);
                sequence.Insert(0.0f, toScene.rectTransform.DOAnchorPos(Vector2.zero, duration).SetUp());
            }

            if (fromScene)
            {
                fromScene.rectTransform.anchoredPosition = Vector2.zero;
                sequence.Insert(0.0f, fromScene.rectTransform.DOAnchorPos(direction.ToEndPosition(sizeDelta), duration).SetUp());
            }

            Init(sequence);
        }
    }
}
