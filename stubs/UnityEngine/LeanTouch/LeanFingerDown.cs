// Stand-in for Lean Touch's LeanFingerDown (a component event for every finger that goes down).
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>Raises OnDown for every finger that goes down while this is enabled.</summary>
    public class LeanFingerDown : MonoBehaviour
    {
        internal static readonly List<LeanFingerDown> Instances = new List<LeanFingerDown>();

        [SerializeField]
        private LeanFingerEvent onDown = new LeanFingerEvent();

        static LeanFingerDown()
        {
            LeanTouch.EnsureSystem();
        }

        public LeanFingerEvent OnDown => onDown ??= new LeanFingerEvent();

        internal static void RaiseAll(LeanFinger finger)
        {
            LeanFingerDown[] all = Instances.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                LeanFingerDown component = all[i];
                if (component && component.isActiveAndEnabled)
                    LeanTouch.Safe(() => component.OnDown.Invoke(finger));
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
