/*
 * Anchor presets with explicit values from 0 to 15: Center first, then the corner and edge points,
 * then stretch along one axis, and full Stretch last; there is no MiddleCenter entry because
 * Center takes that place.
 */
namespace WelviDor
{
    public enum TransformAlignment
    {
        Center = 0,

        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        
        MiddleLeft = 4,
        MiddleRight = 5,
        
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
        
        StretchLeft = 9,
        StretchCenter = 10,
        StretchRight = 11,
        
        StretchTop = 12,
        StretchMiddle = 13,
        StretchBottom = 14,

        Stretch = 15,
    }
}
