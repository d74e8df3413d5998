// Stand-in for UnityEngine.UI.Graphic: colour and material state of a UI graphic (nothing is drawn).
using System;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        private static Material s_DefaultGraphicMaterial;

        [SerializeField]
        private Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;

        /// <summary>
        /// The shared material used when none is set, like Unity's default UI material.
        /// </summary>
        internal static Material defaultGraphicMaterial
        {
            get
            {
                if (!s_DefaultGraphicMaterial)
                    s_DefaultGraphicMaterial = UIMaterials.CreateDefaultUI();
                return s_DefaultGraphicMaterial;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>
        /// The set material, or the default UI material when none is set (setting null goes back
        /// to the default).
        /// </summary>
        public virtual Material material
        {
            get { return m_Material ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        /// <summary>
        /// No material modifiers (masks) exist here, so this is the material itself.
        /// </summary>
        public virtual Material materialForRendering
        {
            get { return material; }
        }
    }
}
