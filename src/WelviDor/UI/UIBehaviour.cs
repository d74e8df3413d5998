/*
 * Base MonoBehaviour that lazily caches its RectTransform; the lookup is retried while the cache
 * is null, for example on an object without one.
 */
using UnityEngine;

namespace WelviDor.UI
{
    public class UIBehaviour : MonoBehaviour
    {
        private RectTransform m_rectTransform;

        public RectTransform rectTransform
        {
            get
            {
                if (!m_rectTransform) m_rectTransform = GetComponent<RectTransform>();
                return m_rectTransform;
            }
        }
    }
}
