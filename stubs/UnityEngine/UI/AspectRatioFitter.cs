// Stand-in for UnityEngine.UI.AspectRatioFitter: mode and ratio kept and read back (no layout pass).
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : MonoBehaviour
    {
        /// <summary>
        /// Unity also defines WidthControlsHeight (1) and HeightControlsWidth (2), which this enum
        /// lacks.
        /// </summary>
        public enum AspectMode
        {
            None = 0,
            FitInParent = 3,
            EnvelopeParent = 4
        }

        [SerializeField]
        private AspectMode m_AspectMode = AspectMode.None;
        [SerializeField]
        private float m_AspectRatio = 1f;

        public AspectMode aspectMode
        {
            get { return m_AspectMode; }
            set { m_AspectMode = value; }
        }

        public float aspectRatio
        {
            get { return m_AspectRatio; }
            set { m_AspectRatio = value; }
        }
    }
}
