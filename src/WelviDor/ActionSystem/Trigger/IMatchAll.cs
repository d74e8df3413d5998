/*
 * Trigger contract that exposes an onMatchAll event for listeners to subscribe to.
 */
using System;

namespace WelviDor.ActionSystem.Trigger
{
    public interface IMatchAll : ITrigger
    {
        event Action onMatchAll;
    }
}
