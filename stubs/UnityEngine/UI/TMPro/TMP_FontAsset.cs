// Stand-in for TextMesh Pro's TMP_FontAsset (an asset reference only; fonts are not drawn).
namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
    }
}
