/*
 * A TextMeshPro UI text whose transform scale is 0.023 of its logical localScale, with a matching
 * collider depth ratio.
 */
using TMPro;

namespace WelviDor.Object
{
    public class TextObject : TextBase<TextMeshProUGUI>
    {
        protected override float scaleRatio => 0.023f;
        protected override float sizeZRatio => 0.23f;
    }
}
