/*
 * Mirrors the required Toggle onto two GameObjects, activating onImage when on and offImage when
 * off, and re-raises each change as an event that carries this component. The listener is attached
 * in OnEnable and removed in OnDisable, so Toggle changes made while disabled are not mirrored.
 * SetValue runs the same path directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.UI
{
    [RequireComponent(typeof(Toggle))]
    public class ImageToggle : UIBehaviour
    {
        [SerializeField] private GameObject onImage;
        [SerializeField] private GameObject offImage;

        /// <summary>
        /// Fetched on first read and cached, so it works whenever it is first used.
        /// </summary>
        public Toggle toggle
        {
            get
            {
                if (!m_toggle) m_toggle = GetComponent<Toggle>();
                return m_toggle;
            }
        }
        
        public bool value { get; private set; }
        
        public event Action<ImageToggle> onValueChanged;


        private Toggle m_toggle;


        private void OnEnable()
        {
            toggle.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnDisable()
        {
            // Removes only this component's listener; other components keep theirs.
            toggle.onValueChanged.RemoveListener(OnValueChanged);
        }

        private void OnValueChanged(bool value)
        {
            onImage.SetActive(value);
            offImage.SetActive(!value);
            this.value = value;
            // Raised after value is stored, so handlers that read value see the new state.
            onValueChanged?.Invoke(this);
        }

        public void SetValue(bool value)
        {
            // Bypasses the Toggle: its isOn stays as it was, and only the images, value and event
            // update.
            OnValueChanged(value);
        }
    }
}
