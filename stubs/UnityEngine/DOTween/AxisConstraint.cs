// Stand-in for DOTween's AxisConstraint enum (only the default the game relies on).
namespace DG.Tweening
{
    public enum AxisConstraint
    {
        None = 0
    }
}
