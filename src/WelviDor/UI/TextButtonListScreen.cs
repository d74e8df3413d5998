/*
 * A screen listing one TextButton per label. Populate destroys the old buttons, then builds new
 * ones from textButtonPrefab under list. Each button reports clicks to OnButtonClickHandler, an
 * empty hook for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Linq;

namespace WelviDor.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class TextButtonListScreen : Screen
    {
        [SerializeField]
        private TextButton textButtonPrefab;

        [SerializeField]
        private GameObject list;

        protected List<TextButton> buttons { get; private set; } = new List<TextButton>();

        public void Populate(List<string> labels)
        {
            Clear();
            // A null list only clears; an empty list leaves the screen with no buttons.
            if (labels == null) return;
            
            for (int i = 0; i < labels.Count; i++)
            {
                // The label also names the button's GameObject, so duplicate labels give objects
                // with the same name.
                var button = list.Add(textButtonPrefab, specifiedName: labels[i]);
                button.text = labels[i];
                button.onClick += OnButtonClickHandler;
                buttons.Add(button);
            }
        }

        public void Clear()
        {
            for (int i = buttons.Count-1; i >= 0; i--)
            {
                // Destroy is deferred until the end of the frame, so the old buttons stay in the
                // hierarchy until then.
                Destroy(buttons[i].gameObject);
            }
            buttons.Clear();
        }

        protected virtual void OnButtonClickHandler(TextButton sender)
        {
        }
    }
}
