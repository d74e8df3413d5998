// Stand-in for Unity's CanvasGroup: alpha, interactable and blocksRaycasts for a UI subtree.
namespace UnityEngine
{
    /// <summary>
    /// interactable and blocksRaycasts are honoured by the UI input (UnityEngine.EventSystems.UserInput)
    /// for this object and everything under it; alpha is kept and read back.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }
}
