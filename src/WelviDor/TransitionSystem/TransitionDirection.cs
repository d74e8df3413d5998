/*
 * Directions a transition can move in, one for each way across each screen axis.
 */
using UnityEngine;

namespace WelviDor.TransitionSystem
{
    public enum TransitionDirection
    {
        RightToLeft,
        LeftToRight,
        BottomToTop,
        TopToBottom
    }
}
