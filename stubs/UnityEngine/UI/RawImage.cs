// Stand-in for UnityEngine.UI.RawImage: the shown texture, kept and read back.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }
}
