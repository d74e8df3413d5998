/*
 * Kinds of asset that can be loaded: image, bundle or audio.
 */
using WelviDor.Data.Asset;

namespace WelviDor.Data.Asset
{
    public enum AssetType
    {
        Image,
        Bundle,
        Audio
    }
}
