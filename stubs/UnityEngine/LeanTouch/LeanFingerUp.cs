// Stand-in for Lean Touch's LeanFingerUp (a component event for every finger that goes up).
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>Raises OnUp for every finger that goes up while this is enabled.</summary>
    public class LeanFingerUp : LeanComponent<LeanFingerUp>
    {
        [SerializeField]
        private LeanFingerEvent onUp = new LeanFingerEvent();

        public LeanFingerEvent OnUp => onUp ??= new LeanFingerEvent();

        internal static void RaiseAll(LeanFinger finger)
        {
            RaiseAll(component => component.OnUp.Invoke(finger));
        }
    }
}
