/*
 * Cross-fades two scenes over duration: the incoming scene goes from alpha 0 to 1 while the
 * outgoing one goes from 1 to 0, both starting at time zero of one sequence. Each scene is first
 * recentred, so an offset left by an earlier push or slide does not remain, and Init attaches
 * completion.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace WelviDor.TransitionSystem
{
    [Serializable]
    public class FadeTransition : SceneTransition
    {
        protected override void OnRun()
        {
            var sequence = DOTween.Sequence();

            if (toScene)
            {
                toScene.rectTransform.anchoredPosition = Vector2.zero;
                toScene.alpha = 0.0f;
                sequence.Insert(0.0f, toScene.DOFade(1.0f, duration).SetUp());
            }

            if (fromScene)
            {
                fromScene.rectTransform.anchoredPosition = Vector2.zero;
                fromScene.alpha = 1.0f;
                sequence.Insert(0.0f, fromScene.DOFade(0.0f, duration).SetUp());
            }

            Init(sequence);
        }
    }
}
