// Stand-in for DOTween's RotateMode enum (only the default the game relies on).
namespace DG.Tweening
{
    /// <summary>
    /// Fast: each euler axis turns the short way (at most 180 degrees), unless the tween is relative.
    /// </summary>
    public enum RotateMode
    {
        Fast
    }
}
