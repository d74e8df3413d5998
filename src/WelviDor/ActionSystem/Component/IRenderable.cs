/*
 * Contract for a component that can report whether it is currently visible.
 */
using UnityEngine;

namespace WelviDor.ActionSystem.Component
{
    public interface IRenderable
    {
        bool IsVisible();
    }
}
