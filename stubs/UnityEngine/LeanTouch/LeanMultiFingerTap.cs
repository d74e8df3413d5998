// Stand-in for Lean Touch's LeanMultiFingerTap (a component event for finger taps).
using UnityEngine;
using UnityEngine.Events;

namespace Lean.Touch
{
    /// <summary>Raises OnTap for every finger tap while this is enabled.</summary>
    public class LeanMultiFingerTap : LeanComponent<LeanMultiFingerTap>
    {
        [SerializeField]
        private UnityEvent onTap = new UnityEvent();

        public UnityEvent OnTap => onTap ??= new UnityEvent();

        internal static void RaiseAll()
        {
            RaiseAll(component => component.OnTap.Invoke());
        }
    }
}
