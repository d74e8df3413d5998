/*
 * Passes the clicked button's text to StoryPlayer as the new language, then closes the list
 * screen.
 */
using UnityEngine;

namespace WelviDor.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class LanguageScreen : TextButtonListScreen
    {
        protected override void OnButtonClickHandler(TextButton sender)
        {
            base.OnButtonClickHandler(sender);
            StoryPlayer.Instance.ChangeLanguage(sender.text);
            Close();
        }
    }
}
