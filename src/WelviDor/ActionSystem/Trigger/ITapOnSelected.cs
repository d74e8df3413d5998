/*
 * Trigger contract whose event carries the GameObjectControl involved.
 */
using System;

using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Trigger
{
    public interface ITapOnSelected : ITrigger
    {
        event Action<GameObjectControl> onTapOnSelected;
    }
}
