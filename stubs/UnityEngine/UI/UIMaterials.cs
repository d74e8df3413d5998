// Stand-in for the default materials Unity's UI and TextMesh Pro provide (the default UI material, the default font material).
namespace UnityEngine.UI
{
    internal static class UIMaterials
    {
        /// <summary>
        /// Unity's "Default UI Material" (shader UI/Default, tint _Color white).
        /// </summary>
        internal static Material CreateDefaultUI()
        {
            var material = new Material(Shader.Find("UI/Default"), "_MainTex", "_Color", "unity_GUIZTestMode");
            material.name = "Default UI Material";
            material.SetColor("_Color", Color.white);
            return material;
        }

        /// <summary>
        /// TextMesh Pro's default font material (shader TextMeshPro/Mobile/Distance Field).
        /// </summary>
        internal static Material CreateDefaultFont()
        {
            var material = new Material(Shader.Find("TextMeshPro/Mobile/Distance Field"), "_MainTex", "_FaceColor", "unity_GUIZTestMode");
            material.name = "LiberationSans SDF Material";
            material.SetColor("_FaceColor", Color.white);
            return material;
        }

        /// <summary>
        /// A text's own instance of a shared material, named as TMP names it.
        /// </summary>
        internal static Material Instance(Material shared)
        {
            var material = new Material(shared);
            material.name = shared.name + " (Instance)";
            return material;
        }
    }
}
