/*
 * Trigger contract that exposes an onNotMatch event for listeners to subscribe to.
 */
using System;

namespace WelviDor.ActionSystem.Trigger
{
    public interface INotMatch : ITrigger
    {
        event Action onNotMatch;
    }
}
