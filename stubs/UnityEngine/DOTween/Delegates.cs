// Stand-in for DOTween's delegates TweenCallback, DOGetter<T> and DOSetter<T>.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
