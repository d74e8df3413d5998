using System.Collections.Generic;
using Polyglot;
using UnityEngine;

namespace WelviDor
{
    /// <summary>
    /// App settings. The user's choices are kept for the run only and start from the defaults
    /// below; the app (UI) language is Polyglot's.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// This app is the player.
        /// </summary>
        public static TadaMode Mode { get; } = TadaMode.Player;

        /// <summary>
        /// Cache root; Backend keeps the folders stories/ and assets/ under it.
        /// </summary>
        public static string LocalStoragePath => Application.persistentDataPath;

        /// <summary>
        /// Master volume from 0 to 1; AudioComponent plays at its own volume times this.
        /// </summary>
        public static float Volume { get; set; } = 1f;

        public static bool CameraZoom { get; set; } = true;
        public static bool CameraPan { get; set; } = true;
        public static bool CameraOrbitHorizontal { get; set; } = true;
        public static bool CameraOrbitVertical { get; set; } = true;

        /// <summary>
        /// Farthest viewport depth at which GameObjectControl.IsVisible still counts a point.
        /// </summary>
        public static float ZDepth { get; } = 100f;

        /// <summary>
        /// Fill of a scene background that has no image.
        /// </summary>
        public static Color DefaultColor { get; } = Color.white;

        /// <summary>
        /// Story language a story opens in: the system's, named as in StoryProperties.languages.
        /// </summary>
        public static string SystemLanguage => Application.systemLanguage.ToString();

        public static List<string> LocalizedLanguageNames => Localization.Instance.LocalizedLanguageNames;

        public static int GetLanguageNamesIndex()
        {
            return Localization.Instance.SelectedLanguageIndex;
        }

        public static void SetLanguageNamesIndex(int index)
        {
            Localization.Instance.SelectLanguage(index);
        }
    }
}
