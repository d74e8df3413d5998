// Stand-in for DOTween's UpdateType enum.
namespace DG.Tweening
{
    /// <summary>
    /// Manual tweens move only through DOTween.ManualUpdate; all others move once per frame in
    /// the engine loop's tween phase.
    /// </summary>
    public enum UpdateType
    {
        Normal,
        Manual
    }
}
