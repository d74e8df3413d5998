using UnityEngine;

namespace WelviDor.Object
{
    using TMP = TMPro.TMP_Text;

    public abstract class TextBase<T> : WorldSpace2DObject where T : TMP
    {
        [SerializeField] T m_text;
        [SerializeField] Shader normalShader;
        [SerializeField] Shader overlayShader;

        public T text => m_text;

        public string content
        {
            get { return text.text; }
            set { text.text = value; }
        }

        public override void SetRendering(bool isWorldspace)
        {
            SetTextRendering(text, isWorldspace);
        }

        public virtual void ForceMeshUpdate()
        {
            text.ForceMeshUpdate(true);
        }

        /// <summary>
        /// Works on a copy of the font material. The shader is swapped only when both shaders are
        /// assigned; otherwise the copy keeps the font's shader. The text's earlier instance
        /// material is destroyed once the copy replaces it.
        /// </summary>
        protected void SetTextRendering(T text, bool isWorldspace)
        {
            var previous = text.fontMaterial;
            var material = new Material(previous);
            if (normalShader && overlayShader)
            {
                material.shader = isWorldspace ? normalShader : overlayShader;
            }
            text.fontMaterial = material;
            Destroy(previous);
        }

        public override void UpdateCollider()
        {
            // Regenerates the text mesh first so the size read for the collider matches the
            // current content.
            ForceMeshUpdate();
            base.UpdateCollider();
        }
    }
}
