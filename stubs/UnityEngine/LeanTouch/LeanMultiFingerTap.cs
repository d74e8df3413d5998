// Stand-in for Lean Touch's LeanMultiFingerTap (a component event for finger taps).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Lean.Touch
{
    /// <summary>Raises OnTap for every finger tap while this is enabled.</summary>
    public class LeanMultiFingerTap : MonoBehaviour
    {
        internal static readonly List<LeanMultiFingerTap> Instances = new List<LeanMultiFingerTap>();

        [SerializeField]
        private UnityEvent onTap = new UnityEvent();

        static LeanMultiFingerTap()
        {
            LeanTouch.EnsureSystem();
        }

        public UnityEvent OnTap => onTap ??= new UnityEvent();

        internal static void RaiseAll(LeanFinger finger)
        {
            LeanMultiFingerTap[] all = Instances.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                LeanMultiFingerTap component = all[i];
                if (component && component.isActiveAndEnabled)
                    LeanTouch.Safe(() => component.OnTap.Invoke());
            }
        }

        private void OnEnable()
        {
            if (!Instances.Contains(this))
                Instances.Add(this);
        }

        private void OnDisable()
        {
            Instances.Remove(this);
        }

        private void OnDestroy()
        {
            Instances.Remove(this);
        }
    }
}
