/*
 * Singleton that holds the five screen components assigned in the Inspector and opens them on
 * request. Each Open method passes the calling screen on as the previous one, then logs a
 * content-view event under a fixed label; opening a screen directly skips that event. Language
 * names and the scene count are forwarded to the screen that displays them. On Start it shows the
 * app version and opens the start screen.
 */
using System.Collections.Generic;

using UnityEngine;
using TMPro;

namespace WelviDor.UI
{
    public class ScreenManager : Singleton<ScreenManager>
    {
        [SerializeField] StartScreen m_startScreen;
        [SerializeField] StoryScreen m_storyScreen;
        [SerializeField] SettingsScreen m_settingsScreen;
        [SerializeField] LanguageScreen m_languageScreen;
        [SerializeField] AboutScreen m_aboutScreen;

        public StartScreen startScreen => m_startScreen;
        public StoryScreen storyScreen => m_storyScreen;
        public SettingsScreen settingsScreen => m_settingsScreen;
        public LanguageScreen languageScreen => m_languageScreen;
        public AboutScreen aboutScreen => m_aboutScreen;
        
        [Space]
        [SerializeField] private TextMeshProUGUI version;

        public void OpenStartScreen()
        {
            // The start screen is opened with null as its previous screen.
            m_startScreen.Open(null);
            Services.Analytics.Instance.LogContentView("Start Screen");
        }

        public void OpenStoryScreen(Screen prev)
        {
            storyScreen.Open(prev);
            Services.Analytics.Instance.LogContentView("Story Screen");
        }

        public void OpenAboutScreen(Screen prev)
        {
            aboutScreen.Open(prev);
            Services.Analytics.Instance.LogContentView("About Screen");
        }

        public void OpenSettingsScreen(Screen prev)
        {
            settingsScreen.Open(prev);
            Services.Analytics.Instance.LogContentView("Settings Screen");
        }

        public void OpenLanguageScreen(Screen prev)
        {
            languageScreen.Open(prev);
            Services.Analytics.Instance.LogContentView("Languages Screen");
        }

        public void PopulateLanguageScreen(List<string> languages)
        {
            languageScreen.Populate(languages);
        }

		public void PopulateScenesHUD(int sceneCount)
		{
            storyScreen.PopulateScenesHUD(sceneCount);
		}

        private void Start() 
        {
            // Application.version is the version string from the player settings.
            version.text = Application.version;
            OpenStartScreen();
        }
    }
}
