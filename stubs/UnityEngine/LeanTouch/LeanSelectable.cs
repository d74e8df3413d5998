// Stand-in for Lean Touch's LeanSelectable (something a LeanSelect can select with a finger).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Lean.Touch
{
    /// <summary>
    /// Selected by LeanSelect when a finger goes down over one of the colliders on this
    /// GameObject. Raises OnSelect(finger) on every such selection (also when already selected),
    /// OnSelectUp(finger) when a selecting finger goes up (then, with DeselectOnUp, deselects),
    /// and OnDeselect when deselected. Disabling keeps the selected state.
    /// </summary>
    public class LeanSelectable : LeanComponent<LeanSelectable>
    {
        /// <summary>The enabled selectables.</summary>
        public static new readonly List<LeanSelectable> Instances = LeanComponent<LeanSelectable>.Instances;

        /// <summary>When true, only a LeanSelect whose camera's cullingMask holds this GameObject's layer can select it.</summary>
        public bool CheckLayer;

        /// <summary>When true, a finger that went down over the UI cannot select this.</summary>
        public bool IgnoreStartedOverGui = true;

        /// <summary>When true, this is deselected as soon as a finger that selected it goes up.</summary>
        public bool DeselectOnUp;

        [SerializeField]
        private LeanFingerEvent onSelect = new LeanFingerEvent();

        [SerializeField]
        private LeanFingerEvent onSelectUp = new LeanFingerEvent();

        [SerializeField]
        private UnityEvent onDeselect = new UnityEvent();

        [NonSerialized]
        private List<LeanFinger> selectingFingers = new List<LeanFinger>();

        [NonSerialized]
        private bool isSelected;

        public LeanFingerEvent OnSelect => onSelect ??= new LeanFingerEvent();

        public LeanFingerEvent OnSelectUp => onSelectUp ??= new LeanFingerEvent();

        public UnityEvent OnDeselect => onDeselect ??= new UnityEvent();

        /// <summary>The fingers that selected this and are still down.</summary>
        public List<LeanFinger> SelectingFingers => selectingFingers ??= new List<LeanFinger>();

        public bool IsSelected => isSelected;

        /// <summary>Deselects (clearing SelectingFingers) and raises OnDeselect; nothing if not selected.</summary>
        public void Deselect()
        {
            if (!isSelected)
                return;
            isSelected = false;
            SelectingFingers.Clear();
            LeanTouch.Safe(() => OnDeselect.Invoke());
        }

        /// <summary>Marks this selected without raising any event.</summary>
        public void SilentSelect()
        {
            isSelected = true;
        }

        /// <summary>Selects with the finger (kept in SelectingFingers) and raises OnSelect.</summary>
        internal void Select(LeanFinger finger)
        {
            isSelected = true;
            if (finger != null && !SelectingFingers.Contains(finger))
                SelectingFingers.Add(finger);
            LeanTouch.Safe(() => OnSelect.Invoke(finger));
        }

        /// <summary>Deselects every selected, enabled selectable except <paramref name="keep"/>.</summary>
        internal static void DeselectAllExcept(LeanSelectable keep)
        {
            LeanSelectable[] all = Instances.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i] && all[i] != keep && all[i].isSelected)
                    all[i].Deselect();
            }
        }

        /// <summary>A finger went up: OnSelectUp on the selectables it selected, then DeselectOnUp.</summary>
        internal static void FingerUp(LeanFinger finger)
        {
            LeanSelectable[] all = Instances.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                LeanSelectable selectable = all[i];
                if (!selectable || !selectable.SelectingFingers.Contains(finger))
                    continue;
                LeanTouch.Safe(() => selectable.OnSelectUp.Invoke(finger));
                selectable.SelectingFingers.Remove(finger);
                if (selectable.DeselectOnUp && selectable.isSelected)
                    selectable.Deselect();
            }
        }
    }
}
