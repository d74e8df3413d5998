/*
 * Expanding volume control. Selecting it shows the slider panel, swaps the image to showImage and
 * resizes to showSize; deselecting restores hideImage and hideSize. Show is guarded by the hidden
 * flag, so onShow fires once per reveal, while Hide always applies. It also runs in edit mode, and
 * value reads 0 and ignores writes when no slider is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace WelviDor.UI
{
    [ExecuteInEditMode]
    public class VolumeSliderToggle : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        public float value
        {
            get { return slider ? slider.value : 0f; }
            set
            {
                if (slider) slider.value = value;
            }
        }

        [SerializeField] private Slider slider;
        [Space]
        [SerializeField] private RawImage image;
        [SerializeField] private Panel sliderPanel;
        [Space]
        [SerializeField] private Texture hideImage;
        [SerializeField] private Vector2 hideSize;
        [Space]
        [SerializeField] private Texture showImage;
        [SerializeField] private Vector2 showSize;
        [Space]
        [SerializeField] private UnityEvent onShow = new UnityEvent();

        private bool hidden = true;


        public void Show()
        {
            if (!hidden) return;

            hidden = false;
            SetVisibility(true);
            onShow.Invoke();
        }

        public void Hide()
        {
            hidden = true;
            SetVisibility(false);
        }
        
        /// <summary>
        /// Does not update hidden: after Show then SetVisibility(false), Show does nothing until
        /// Hide runs.
        /// </summary>
        public void SetVisibility(bool value)
        {
            if (sliderPanel) sliderPanel.SetVisibility(value);
            if (image) image.texture = value ? showImage : hideImage;
            rectTransform.sizeDelta = value ? showSize : hideSize;
        }

        public void OnSelect(BaseEventData eventData)
        {
            Show();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            Hide();
        }
    }
}
