/*
 * A screen with no behaviour beyond its Screen base; it requires a CanvasGroup.
 */
using UnityEngine;

namespace WelviDor.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class AboutScreen : Screen
    {
    }
}
