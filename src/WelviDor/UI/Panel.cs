/*
 * Base panel that is shown and hidden through its CanvasGroup, with an id for each instance and an
 * optional parent panel.
 */
using System;
using UnityEngine;

namespace WelviDor.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class Panel : UIBehaviour
    {
        private CanvasGroup m_canvasGroup;

        /// <summary>
        /// Each instance draws its own Guid when it is created.
        /// </summary>
        private Guid m_id = Guid.NewGuid();

        public virtual Guid id
        {
            get { return m_id; }
        }

        public bool isHidden { get; private set; }

        public Panel parent { get; private set; }

        public CanvasGroup canvasGroup
        {
            get
            {
                // Cached on first use; RequireComponent keeps a CanvasGroup on the object.
                if (!m_canvasGroup) m_canvasGroup = GetComponent<CanvasGroup>();
                return m_canvasGroup;
            }
        }

        public void Destroy()
        {
            // Unity destroys the object after the current frame's update, not immediately.
            Destroy(gameObject);
        }

        public virtual void Show()
        {
            // Alpha, interactivity and raycast blocking change together, so a hidden panel neither
            // shows nor catches input.
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
            isHidden = false;
        }

        public virtual void Hide()
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            isHidden = true;
        }

        public void SetVisibility(bool value)
        {
            if (value) Show();
            else Hide();
        }

        public void SetParent(Panel panel)
        {
            // The panel must not be null because its transform is read; the child keeps its world
            // position because worldPositionStays is left at its default.
            parent = panel;
            transform.SetParent(panel.transform);
        }

        protected virtual void Awake()
        {
        }
    }
}
