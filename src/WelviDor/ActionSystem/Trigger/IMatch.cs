/*
 * Trigger contract that exposes an onMatch event for listeners to subscribe to.
 */
using System;
using UnityEngine;

namespace WelviDor.ActionSystem.Trigger
{
    public interface IMatch : ITrigger
    {
        event Action onMatch;
    }
}
