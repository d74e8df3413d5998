// Stand-in for Unity's TextAsset: text kept as given.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;

        /// <summary>Host factory.</summary>
        internal TextAsset(string text, string name = "")
        {
            m_Text = text ?? "";
            this.name = name ?? "";
        }

        internal string text
        {
            get { return m_Text; }
        }

        internal byte[] bytes
        {
            get { return System.Text.Encoding.UTF8.GetBytes(m_Text); }
        }
    }
}
