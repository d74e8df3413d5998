// Stand-in for UnityEngine.UI.Slider: value clamped to 0..1, raising onValueChanged when it changes.
using System;
using System.Globalization;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_Value;
        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        /// <summary>
        /// Get-only here; Unity's onValueChanged also has a setter.
        /// </summary>
        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        /// <summary>
        /// Clamped to 0..1; a changed value raises onValueChanged.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp01(input);
            if (m_Value == newValue)
                return;
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }

        internal override bool SetValueAsUser(string value)
        {
            if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
                return false;
            this.value = number;
            return true;
        }
    }
}
