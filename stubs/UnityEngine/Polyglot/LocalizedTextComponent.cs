// Stand-in for Polyglot's LocalizedTextComponent<T>: puts the localized text of Key into a component.
using UnityEngine;

namespace Polyglot
{
    public abstract class LocalizedTextComponent<T> : MonoBehaviour where T : Component
    {
        [SerializeField]
        private T text;
        [SerializeField]
        private string key;

        /// <summary>
        /// Setting it localizes at once.
        /// </summary>
        public string Key
        {
            get { return key; }
            set
            {
                key = value;
                OnLocalize();
            }
        }

        protected abstract void SetText(T component, string value);

        protected abstract void UpdateAlignment(T component, LanguageDirection direction);

        private void OnEnable()
        {
            Localization.LanguageChanged += OnLocalize;
            OnLocalize();
        }

        private void OnDisable()
        {
            Localization.LanguageChanged -= OnLocalize;
        }

        /// <summary>
        /// Nothing to do without a key. Without a target set, the T component on this object is
        /// used.
        /// </summary>
        private void OnLocalize()
        {
            if (!this)
            {
                Localization.LanguageChanged -= OnLocalize;
                return;
            }
            if (string.IsNullOrEmpty(key))
                return;
            if (!text)
                text = GetComponent<T>();
            if (!text)
                return;

            SetText(text, Localization.Get(key));
            UpdateAlignment(text, Localization.SelectedLanguageDirection);
        }
    }
}
