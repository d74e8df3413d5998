// Stand-in for DOTween's Ease enum (only the member the game names).
namespace DG.Tweening
{
    /// <summary>
    /// Linear keeps DOTween's value 1. A tween without SetEase, or with any other value, uses
    /// DOTween's default ease OutQuad.
    /// </summary>
    public enum Ease
    {
        Linear = 1
    }
}
