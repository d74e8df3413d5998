/*
 * Displays a sprite in a UI Image, with a serialized default sprite to fall back to. It can widen
 * or narrow its logical scale so the scale's proportions match the sprite's. Layer changes reach
 * all descendants, and the rendering mode is applied through the base class material helper.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.Object
{
    using Gradient = UnityEngine.UI.Extensions.Gradient;

    public class ImageObject : WorldSpace2DObject
    {
        [SerializeField] Image m_image;
        [SerializeField] Gradient m_gradient;
        [SerializeField] Sprite defaultImage;
        [SerializeField] AspectRatioFitter m_ratioFitter;

        public Image image => m_image;
        public Gradient gradient => m_gradient;
        public AspectRatioFitter ratioFitter => m_ratioFitter;

        public float aspectRatio
        {
            get
            {
                // With no sprite the ratio is 1, so KeepRatio makes x equal to y.
                if (!m_image.sprite)
                    return 1.0f;

                var size = m_image.sprite.rect.size;
                return (size.x / size.y);
            }
        }

        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
            SetLayerDescendants(layer);
        }

        public void SetSprite(Sprite sprite)
        {
            m_image.sprite = sprite;
        }

        public void KeepRatio()
        {
            // Keeps y and z and sets x to y times width/height, so a 200x100 sprite with y 0.5
            // gives x 1.0. The write goes through the localScale setter, which applies scaleRatio
            // to the transform.
            localScale = new Vector3(localScale.y * aspectRatio, localScale.y, localScale.z);
        }

        public void ResetSprite()
        {
            m_image.sprite = defaultImage;
        }

        public override void SetRendering(bool isWorldspace)
        {
            base.SetMaterial(m_image, isWorldspace);
        }

    }
}
