// Stand-in for UnityEngine.UI's HorizontalOrVerticalLayoutGroup and HorizontalLayoutGroup (spacing kept; no layout pass).
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        [SerializeField]
        private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
