/*
 * Runs the HUD for a playing story. Its previous and next buttons forward to StoryPlayer and move
 * the scene carousel, and Refresh hides either button at the ends of the story. A deselect button
 * appears while the current scene has a selected control. StoryPlayer calls ShowHUD after each
 * scene change, and closing the screen stops the story first.
 */
using WelviDor.ControlSystem;
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class StoryScreen : Screen
    {
        [SerializeField]
        private Button previousSceneButton;
        [SerializeField]
        private Button nextSceneButton;
        [SerializeField]
        private Panel hud;
        [SerializeField]
        private Panel menuPanel;
        [SerializeField]
        private Panel scenesPanel;
        [SerializeField]
        private CarouselLayout carousel;
        [SerializeField]
        private Button deselectButton;
        [SerializeField]
        private VolumeSliderToggle volumeSlider;
        private SceneControl currentScene;
        private SceneControl sceneHasSelectedControl;

        public override void Close()
        {
            StoryPlayer.Instance.StopStory();
            // HideHUD unbinds only the scene stored by the last ShowHUD.
            HideHUD();
            carousel.Clear();
            base.Close();
        }

        public void OnVolumeChanged(float volume)
        {
            Settings.Volume = volume;
        }

        public void RefreshVolumeSlider()
        {
            volumeSlider.value = Settings.Volume;
        }

        public void PopulateScenesHUD(int sceneCount)
        {
            carousel.Populate(sceneCount);
        }

        public void HideHUD()
        {
            if (currentScene)
            {
                currentScene.onSelectControl -= OnSelectControl;
            }
            hud.Hide();
            menuPanel.Hide();
        }

        public void ShowHUD(SceneControl scene, bool menu = true, bool scenes = true)
        {
            // Handlers bound to earlier scenes stay bound; OnSelectControl ignores them because
            // those scenes no longer match currentScene.
            currentScene = scene;
            if (currentScene)
            {
                currentScene.onSelectControl += OnSelectControl;
            }
            hud.Show();
            // StoryPlayer passes scenes as false when the story has no scenes, which hides the
            // scenes panel.
            menuPanel.SetVisibility(menu);
            scenesPanel.SetVisibility(scenes);
        }

        public void OpenLanguageScreen()
        {
            ScreenManager.Instance.OpenLanguageScreen(this);
        }

        public void OpenSettingScreen()
        {
            ScreenManager.Instance.OpenSettingsScreen(this);
        }

        public void NextScene()
        {
            StoryPlayer.Instance.NextScene();
            carousel.Next();
        }

        public void PreviousScene()
        {
            StoryPlayer.Instance.PreviousScene();
            carousel.Previous();
        }

        public void Refresh()
        {
            bool enablePrevious = true;
            bool enableNext = true;

            // Example: 3 scenes give a last index of 2, so index 0 hides previous, index 2 hides
            // next and index 1 shows both; a single scene hides both buttons, as does no story,
            // where sceneCount is 0.
            if (StoryPlayer.Instance.sceneCount <= 0)
            {
                enablePrevious = false;
                enableNext = false;
            }
            else
            {
                int lastSceneIndex = StoryPlayer.Instance.sceneCount - 1;
                int currentSceneIndex = StoryPlayer.Instance.currentSceneIndex;

                if (currentSceneIndex == 0)
                {
                    enablePrevious = false;
                }

                if (currentSceneIndex == lastSceneIndex)
                {
                    enableNext = false;
                }
            }

            previousSceneButton.gameObject.SetActive(enablePrevious);
            nextSceneButton.gameObject.SetActive(enableNext);
        }

        public void OnSelectControl(SceneControl scene)
        {
            if (currentScene != scene)
                return;
            if (!scene.selectedControl)
                return;

            // Remembered so DeselectControl clears the selection on the scene that made it, even
            // after currentScene changes.
            sceneHasSelectedControl = scene;
            deselectButton.gameObject.SetActive(true);
        }

        public void DeselectControl()
        {
            if (sceneHasSelectedControl)
                sceneHasSelectedControl.DeselectControl();

            sceneHasSelectedControl = null;
            // The button stays hidden until the next selection.
            deselectButton.gameObject.SetActive(false);
        }
    }
}
