/*
 * Turns a direction and a scene size into anchored positions one scene size away along the
 * relevant axis. ToStartPosition gives where an incoming scene starts, and ToEndPosition gives
 * where an outgoing scene ends, on the opposite side. A direction with no matching case returns
 * sizeDelta unchanged.
 */
using UnityEngine;

namespace WelviDor.TransitionSystem
{
    public static class TransitionDirectionExtensions
    {
        public static Vector2 ToStartPosition(this TransitionDirection direction, Vector2 sizeDelta)
        {
            // For size (800, 600): RightToLeft gives (800, 0), LeftToRight (-800, 0), BottomToTop
            // (0, -600) and TopToBottom (0, 600).
            Vector2 returnVector = sizeDelta;

            switch (direction)
            {
                case TransitionDirection.RightToLeft:
                    returnVector.y = 0.0f;
                    break;
                case TransitionDirection.LeftToRight:
                    returnVector.y = 0.0f;
                    returnVector.x *= -1.0f;
                    break;
                case TransitionDirection.BottomToTop:
                    returnVector.x = 0.0f;
                    returnVector.y *= -1.0f;
                    break;
                case TransitionDirection.TopToBottom:
                    returnVector.x = 0.0f;
                    break;
            }
            return returnVector;
        }

        public static Vector2 ToEndPosition(this TransitionDirection direction, Vector2 sizeDelta)
        {
            // Mirrors ToStartPosition, so RightToLeft with (800, 600) gives (-800, 0) and the
            // outgoing scene leaves by the side opposite the one the incoming scene enters.
            Vector2 returnVector = sizeDelta;

            switch (direction)
            {
                case TransitionDirection.RightToLeft:
                    returnVector.y = 0.0f;
                    returnVector.x *= -1.0f;
                    break;
                case TransitionDirection.LeftToRight:
                    returnVector.y = 0.0f;
                    break;
                case TransitionDirection.BottomToTop:
                    returnVector.x = 0.0f;
                    break;
                case TransitionDirection.TopToBottom:
                    returnVector.x = 0.0f;
                    returnVector.y *= -1.0f;
                    break;
            }

            return returnVector;
        }
    }
}
