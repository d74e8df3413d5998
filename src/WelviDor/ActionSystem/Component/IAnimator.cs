/*
 * Contract for a component that exposes an animation controller and can be stopped.
 */
using UnityEngine;

namespace WelviDor.ActionSystem.Component
{
    public interface IAnimator
    {
        AnimationController animationController { get; }

        void Stop();
    }
}
