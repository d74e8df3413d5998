// Stand-in for Polyglot's Localization: texts per key and language, read from a tab-separated file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Polyglot
{
    /// <summary>
    /// The file's first row is "KEY" then each language's own name; every other row is a key then
    /// its text in each language. Empty lines are skipped. The file is read on first use.
    /// </summary>
    public class Localization
    {
        private static string s_documentPath;
        private static Localization s_instance;

        private readonly List<string> languageNames = new List<string>();
        private readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>();
        private int selectedLanguageIndex;

        static Localization()
        {
            EngineLoop.Resetting += () =>
            {
                s_instance = null;
                LanguageChanged = null;
            };
        }

        /// <summary>
        /// Path of the tab-separated localization file (the document a Unity scene would reference);
        /// set by the host. Setting it drops the loaded texts, so the next use reads the new file.
        /// </summary>
        internal static string documentPath
        {
            get { return s_documentPath; }
            set
            {
                s_documentPath = value;
                s_instance = null;
            }
        }

        /// <summary>
        /// Raised after the selected language changes; enabled LocalizedTextComponents re-localize.
        /// </summary>
        internal static event Action LanguageChanged;

        public static Localization Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = Load(s_documentPath);
                return s_instance;
            }
        }

        /// <summary>
        /// Each language's own name, in file order.
        /// </summary>
        public List<string> LocalizedLanguageNames
        {
            get { return new List<string>(languageNames); }
        }

        public int SelectedLanguageIndex
        {
            get { return selectedLanguageIndex; }
        }

        /// <summary>
        /// Direction of the selected language: every language here is written left to right.
        /// </summary>
        internal static LanguageDirection SelectedLanguageDirection
        {
            get { return LanguageDirection.LeftToRight; }
        }

        /// <summary>
        /// Selects a language by its index in LocalizedLanguageNames and re-localizes every enabled
        /// LocalizedTextComponent. An index out of range is ignored.
        /// </summary>
        public void SelectLanguage(int index)
        {
            if (index < 0 || index >= languageNames.Count)
                return;
            selectedLanguageIndex = index;
            LanguageChanged?.Invoke();
        }

        /// <summary>
        /// The text of key in the selected language, or in the first language when that one is
        /// empty; an unknown key gives the key itself.
        /// </summary>
        public static string Get(string key)
        {
            Localization localization = Instance;
            if (key == null || !localization.texts.TryGetValue(key, out string[] row))
                return key;

            string text = localization.selectedLanguageIndex < row.Length ? row[localization.selectedLanguageIndex] : null;
            if (string.IsNullOrEmpty(text) && row.Length > 0)
                text = row[0];
            return text ?? string.Empty;
        }

        public static bool KeyExist(string key)
        {
            return key != null && Instance.texts.ContainsKey(key);
        }

        private static Localization Load(string path)
        {
            var localization = new Localization();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogWarning($"Polyglot.Localization: localization file not found: '{path}'");
                return localization;
            }

            bool header = true;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.Length == 0)
                    continue;

                string[] cells = line.Split('\t');
                if (header)
                {
                    for (int i = 1; i < cells.Length; i++)
                        localization.languageNames.Add(cells[i]);
                    header = false;
                    continue;
                }

                string[] row = new string[localization.languageNames.Count];
                for (int i = 0; i < row.Length; i++)
                    row[i] = i + 1 < cells.Length ? cells[i + 1] : string.Empty;
                localization.texts[cells[0]] = row;
            }
            return localization;
        }
    }
}
