// Stand-in for Unity UI Extensions' Gradient effect and GradientDir: the two colours and the direction, kept and read back.
namespace UnityEngine.UI.Extensions
{
    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft
    }

    public class Gradient : MonoBehaviour
    {
        [SerializeField]
        private GradientDir _gradientDir = GradientDir.Vertical;
        [SerializeField]
        private Color _vertex1 = Color.white;
        [SerializeField]
        private Color _vertex2 = Color.black;

        public GradientDir GradientDir
        {
            get { return _gradientDir; }
            set { _gradientDir = value; }
        }

        public Color Vertex1
        {
            get { return _vertex1; }
            set { _vertex1 = value; }
        }

        public Color Vertex2
        {
            get { return _vertex2; }
            set { _vertex2 = value; }
        }
    }
}
