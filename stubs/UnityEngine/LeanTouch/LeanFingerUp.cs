// Stand-in for Lean Touch's LeanFingerUp (a component event for every finger that goes up).
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>Raises OnUp for every finger that goes up while this is enabled.</summary>
    public class LeanFingerUp : MonoBehaviour
    {
        internal static readonly List<LeanFingerUp> Instances = new List<LeanFingerUp>();

        [SerializeField]
        private LeanFingerEvent onUp = new LeanFingerEvent();

        static LeanFingerUp()
        {
            LeanTouch.EnsureSystem();
        }

        public LeanFingerEvent OnUp => onUp ??= new LeanFingerEvent();

        internal static void RaiseAll(LeanFinger finger)
        {
            LeanFingerUp[] all = Instances.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                LeanFingerUp component = all[i];
                if (component && component.isActiveAndEnabled)
                    LeanTouch.Safe(() => component.OnUp.Invoke(finger));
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
