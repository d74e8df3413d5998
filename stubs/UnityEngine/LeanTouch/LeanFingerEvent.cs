// Stand-in for Lean Touch's LeanFingerEvent (a UnityEvent carrying the finger).
using System;
using UnityEngine.Events;

namespace Lean.Touch
{
    [Serializable]
    public class LeanFingerEvent : UnityEvent<LeanFinger>
    {
    }
}
