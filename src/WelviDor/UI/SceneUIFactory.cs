/*
 * Singleton that builds two screen-sized render textures on Start, each shown by its own copy of
 * textureMaterial: one pair for the current scene and one for the next. It exposes these pairs
 * together with three SceneLayers set in the inspector.
 */
using UnityEngine;

namespace WelviDor.UI
{
    public partial class SceneUIFactory : Singleton<SceneUIFactory>
    {
        [SerializeField]
        private Material textureMaterial;

        [SerializeField]
        private SceneLayers m_defaultLayers;

        [SerializeField]
        private SceneLayers m_currentSceneLayers;

        [SerializeField]
        private SceneLayers m_nextSceneLayers;

        public SceneLayers defaultLayers { get { return m_defaultLayers; } }

        public SceneLayers currentSceneLayers { get { return m_currentSceneLayers; } }

        public SceneLayers nextSceneLayers { get { return m_nextSceneLayers; } }

        public Material currentMaterial { get; private set; }

        public Material nextMaterial { get; private set; }

        public RenderTexture currentTexture { get; private set; }

        public RenderTexture nextTexture { get; private set; }

        private (RenderTexture, Material) CreateRenderTextureMaterial(Material src)
        {
            // Sized from the screen at creation with a 24-bit depth buffer; later resolution
            // changes are not followed.
            var rt = new RenderTexture(UnityEngine.Screen.width, UnityEngine.Screen.height, 24);
            var mat = Material.Instantiate(src);
            // Without a _MainTex slot, only a warning is logged and the unlinked pair is still
            // returned.
            if (mat.HasProperty("_MainTex")) mat.SetTexture("_MainTex", rt);
            else DevLogger.LogWarning($"Invalid material: no _MainTex property.");
            return (rt, mat);
        }

        /// <summary>
        /// Both pairs copy the same source material, so each copy holds its own texture binding.
        /// </summary>
        private void Start()
        {
            (currentTexture, currentMaterial) = CreateRenderTextureMaterial(textureMaterial);
            (nextTexture, nextMaterial) = CreateRenderTextureMaterial(textureMaterial);
        }
    }
}
