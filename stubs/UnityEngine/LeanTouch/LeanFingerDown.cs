// Stand-in for Lean Touch's LeanFingerDown (a component event for every finger that goes down).
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>Raises OnDown for every finger that goes down while this is enabled.</summary>
    public class LeanFingerDown : LeanComponent<LeanFingerDown>
    {
        [SerializeField]
        private LeanFingerEvent onDown = new LeanFingerEvent();

        public LeanFingerEvent OnDown => onDown ??= new LeanFingerEvent();

        internal static void RaiseAll(LeanFinger finger)
        {
            RaiseAll(component => component.OnDown.Invoke(finger));
        }
    }
}
