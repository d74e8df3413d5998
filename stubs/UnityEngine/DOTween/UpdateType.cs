// Stand-in for DOTween's UpdateType enum.
namespace DG.Tweening
{
    /// <summary>
    /// Manual tweens move only through DOTween.ManualUpdate; all others move once per frame in
    /// the engine loop's tween phase (Late and Fixed are not told apart from Normal here).
    /// </summary>
    public enum UpdateType
    {
        Normal,
        Late,
        Fixed,
        Manual
    }
}
