/*
 * A stacked screen that starts hidden. Open hides the previous screen when hidePrevious is set and
 * then shows itself; Close hides itself and shows the previous screen again.
 */
using UnityEngine;

namespace WelviDor.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class Screen : Panel
    {
        public bool hidePrevious = true;

        public Screen previous { get; private set; }

        public virtual void Open(Screen previous)
        {
            this.previous = previous;
            if (this.previous && hidePrevious) this.previous.Hide();
            Show();
        }

        public virtual void Close()
        {
            Hide();
            if (previous) previous.Show();
            // Dropping the reference keeps a second Close from showing that screen again.
            previous = null;
        }

        protected override void Awake()
        {
            base.Awake();
            Hide();
        }
    }
}
