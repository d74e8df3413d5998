/*
 * Home screen that lists stories and opens one. After the splash screen finishes, it loads the
 * list through StoryPlayer, shows an info panel while busy, and adds the stories one per frame.
 * Clicking a story opens it; once StoryPlayer reports the story ready, the screen switches to the
 * story screen and starts playback. A visible info panel acts as a busy flag that blocks new
 * loads.
 */
using Polyglot;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering;
using TMPro;
using WelviDor.Data.Backend;

namespace WelviDor.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class StartScreen : Screen
    {
        [SerializeField]
        private string loadingTextKey;
        [SerializeField]
        private string storyListKey;
        [SerializeField]
        private string cannotConnectServerKey;
        [SerializeField]
        private string noStoryFoundKey;
        [SerializeField]
        private Panel storyListPanel;
        [SerializeField]
        private InfoPanel infoPanel;
        [SerializeField]
        private LocalizedInfoPanel localizedInfoPanel;
        [SerializeField]
        private VolumeSliderToggle volumeSlider;
        [SerializeField]
        private StoryList m_storyList;
        public StoryList storyList => m_storyList;

        public void OpenSettingScreen()
        {
            ScreenManager.Instance.OpenSettingsScreen(this);
        }

        public void OpenAboutScreen()
        {
            ScreenManager.Instance.OpenAboutScreen(this);
        }

        public void ForceReloadStories()
        {
            // Ignored while the info panel is visible, as during a load.
            if (!infoPanel.isHidden)
                return;

            ShowInfo(loadingTextKey, storyListKey);
            m_storyList.Clear();
            // Passes force true, while LoadStories passes false.
            StoryPlayer.Instance.GetStoryDataList(true, PopulateStoryList, ErrorLoading);
        }

        public void OnVolumeChanged(float volume)
        {
            Settings.Volume = volume;
        }

        public void RefreshVolumeSlider()
        {
            volumeSlider.value = Settings.Volume;
        }

        private void LoadStories()
        {
            if (!infoPanel.isHidden)
                return;

            ShowInfo(loadingTextKey, storyListKey);
            storyList.Clear();
            StoryPlayer.Instance.GetStoryDataList(false, PopulateStoryList, ErrorLoading);
        }

        private void ErrorLoading()
        {
            ShowInfo(cannotConnectServerKey, string.Empty);
        }

        private void PopulateStoryList(List<StoryData> stories)
        {
            // A null or empty list shows the no-stories message and leaves the info panel up.
            if (stories == null || stories.Count <= 0)
                ShowInfo(noStoryFoundKey, string.Empty);
            else
                MainThreadDispatcher.StartUpdateMicroCoroutine(PopulateStoryListCoroutine(stories));
        }

        private IEnumerator PopulateStoryListCoroutine(List<StoryData> stories)
        {
            // Items are started one frame apart, and the loading info is hidden one frame after
            // the last item is started.
            yield return null;
            if (stories != null)
            {
                for (int i = 0; i < stories.Count; i++)
                {
                    MainThreadDispatcher.StartUpdateMicroCoroutine(storyList.AddAsync(stories[i], null, OnClickStory));
                    yield return null;
                }
            }
            yield return null;
            HideLoading();
        }

        private void OnClickStory(StoryListItem storyItem)
        {
            ShowInfo(loadingTextKey, storyItem.data.name);
            // The loading text shows the story's name, used as is unless it is also a localization
            // key.
            StoryPlayer.Instance.OpenStory(storyItem.data, OnOpenStory, OnErrorOpenStory);
        }

        private void OnOpenStory()
        {
            DevLogger.Log($"{GetType().Name}.{nameof(OnOpenStory)}()");
            // The language list and the scene carousel are filled before StartStory shows the
            // first scene, whose completion refreshes the story screen's buttons.
            ScreenManager.Instance.PopulateLanguageScreen(StoryPlayer.Instance.GetLanguages());
            ScreenManager.Instance.OpenStoryScreen(this);
            ScreenManager.Instance.PopulateScenesHUD(StoryPlayer.Instance.sceneCount);
            HideLoading();
            StoryPlayer.Instance.StartStory();
        }

        private void OnErrorOpenStory()
        {
            DevLogger.Log($"{GetType().Name}.{nameof(OnErrorOpenStory)}()");
            // On failure, the story list comes back with no message.
            HideLoading();
        }

        private void ShowInfo(string templateKey, string wordKey)
        {
            storyListPanel.Hide();
            localizedInfoPanel.Key = templateKey;

            // wordKey is localized when it is a known key and shown as is otherwise; an empty key
            // shows an empty string.
            if (string.IsNullOrEmpty(wordKey))
                infoPanel.Show(string.Empty);
            else
                infoPanel.Show(Localization.KeyExist(wordKey) ? Localization.Get(wordKey) : wordKey);
        }

        private void HideLoading()
        {
            infoPanel.Hide();
            storyListPanel.Show();
        }

        private IEnumerator OnStart()
        {
            while (!SplashScreen.isFinished)
            {
                yield return null;
            }

            // LoadStories runs once, 0.1 seconds after the splash ends, on the main thread.
            Observable.Start(LoadStories, TimeSpan.FromSeconds(0.1f), Scheduler.MainThread)
            .Subscribe();
        }

        private void Start()
        {
            // Hides the info panel first, because LoadStories returns early while it is visible.
            HideLoading();
            StartCoroutine(OnStart());
        }
    }
}
