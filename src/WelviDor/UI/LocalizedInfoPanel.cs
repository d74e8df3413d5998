/*
 * Localizes an InfoPanel. The localized string becomes the panel's format template rather than its
 * visible text, and when the language direction changes, a left or right alignment is mirrored to
 * match. Top and bottom rows keep their vertical position; centered and other alignments stay
 * unchanged.
 */
using UnityEngine;
using Polyglot;
using TMPro;

namespace WelviDor.UI
{
    [RequireComponent(typeof(InfoPanel))]
    public class LocalizedInfoPanel : LocalizedTextComponent<InfoPanel>
    {
        protected override void SetText(InfoPanel panel, string value)
        {
            // Later SetText calls fill this template's placeholder with the panel's runtime value.
            panel.SetTemplate(value);
        }

        protected override void UpdateAlignment(InfoPanel panel, LanguageDirection direction)
        {
            // Example: TopRight text under LeftToRight becomes TopLeft, and Left text under
            // RightToLeft becomes Right; an alignment that already matches the direction is
            // untouched.
            if (IsOppositeDirection(panel.text.alignment, direction))
            {
                switch (panel.text.alignment)
                {
                    case TextAlignmentOptions.Left:
                        panel.text.alignment = TextAlignmentOptions.Right;
                        break;
                    case TextAlignmentOptions.Right:
                        panel.text.alignment = TextAlignmentOptions.Left;
                        break;
                    case TextAlignmentOptions.BottomLeft:
                        panel.text.alignment = TextAlignmentOptions.BottomRight;
                        break;
                    case TextAlignmentOptions.BottomRight:
                        panel.text.alignment = TextAlignmentOptions.BottomLeft;
                        break;
                    case TextAlignmentOptions.TopLeft:
                        panel.text.alignment = TextAlignmentOptions.TopRight;
                        break;
                    case TextAlignmentOptions.TopRight:
                        panel.text.alignment = TextAlignmentOptions.TopLeft;
                        break;
                }
            }
        }

        private bool IsOppositeDirection(TextAlignmentOptions alignment, LanguageDirection direction)
        {
            // Only the six left or right alignments handled by the switch above can count as
            // opposite.
            return (direction == LanguageDirection.LeftToRight && IsAlignmentRight(alignment)) ||
                (direction == LanguageDirection.RightToLeft && IsAlignmentLeft(alignment));
        }

        private bool IsAlignmentRight(TextAlignmentOptions alignment)
        {
            return alignment == TextAlignmentOptions.Right || alignment == TextAlignmentOptions.BottomRight || alignment == TextAlignmentOptions.TopRight;
        }

        private bool IsAlignmentLeft(TextAlignmentOptions alignment)
        {
            return alignment == TextAlignmentOptions.Left || alignment == TextAlignmentOptions.BottomLeft || alignment == TextAlignmentOptions.TopLeft;
        }
    }
}
