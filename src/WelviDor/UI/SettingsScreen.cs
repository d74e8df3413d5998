/*
 * Settings panel that binds four camera toggles and a language dropdown to the values stored in
 * Settings. Listeners are attached in Awake, and the controls are set from the stored values in
 * Start. Each camera toggle writes its value to Settings, then passes the stored value to the
 * matching StoryPlayer sensitivity switch. The dropdown stores the chosen index through Settings.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WelviDor.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class SettingsScreen : Screen
    {
        [SerializeField] private Toggle cameraZoom;
        [SerializeField] private Toggle cameraPan;
        [SerializeField] private Toggle cameraOrbitHorizontal;
        [SerializeField] private Toggle cameraOrbitVertical;
        [SerializeField] private TMP_Dropdown languageDropdown;

        private void OnCameraZoomChanged(bool value)
        {
            Settings.CameraZoom = value;
            StoryPlayer.Instance.ToggleZoomSensitivity(Settings.CameraZoom);
        }

        private void OnCameraPanChanged(bool value)
        {
            Settings.CameraPan = value;
            StoryPlayer.Instance.TogglePanSensitivity(Settings.CameraPan);
        }

        private void OnCameraOrbitHorizontalChanged(bool value)
        {
            Settings.CameraOrbitHorizontal = value;
            // The horizontal orbit setting drives the Y sensitivity call, and the vertical one
            // drives the X call.
            StoryPlayer.Instance.ToggleOrbitSensitivityY(Settings.CameraOrbitHorizontal);
        }

        private void OnCameraOrbitVerticalChanged(bool value)
        {
            Settings.CameraOrbitVertical = value;
            StoryPlayer.Instance.ToggleOrbitSensitivityX(Settings.CameraOrbitVertical);
        }

        protected override void Awake()
        {
            base.Awake();
            cameraZoom.onValueChanged.AddListener(OnCameraZoomChanged);
            cameraPan.onValueChanged.AddListener(OnCameraPanChanged);
            cameraOrbitHorizontal.onValueChanged.AddListener(OnCameraOrbitHorizontalChanged);
            cameraOrbitVertical.onValueChanged.AddListener(OnCameraOrbitVerticalChanged);

            // Options are appended before Start assigns the stored index, so that index refers to
            // a filled list.
            languageDropdown.AddOptions(Settings.LocalizedLanguageNames);
            languageDropdown.onValueChanged.AddListener(OnLanguageDropdownChanged);
        }

        protected void Start() 
        {
            // Listeners are already attached, so a stored value that differs from the control's
            // current state raises onValueChanged and is also pushed to StoryPlayer.
            cameraZoom.isOn = Settings.CameraZoom;
            cameraPan.isOn = Settings.CameraPan;
            cameraOrbitHorizontal.isOn = Settings.CameraOrbitHorizontal;
            cameraOrbitVertical.isOn = Settings.CameraOrbitVertical;
            languageDropdown.value = Settings.GetLanguageNamesIndex();
        }

        private void OnLanguageDropdownChanged(int value) {
            Settings.SetLanguageNamesIndex(value);
        }
    }
}
