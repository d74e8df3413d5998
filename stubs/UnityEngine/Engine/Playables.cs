// Stand-in for Unity's UnityEngine.Playables.Playable and PlayableExtensions.SetTime.
namespace UnityEngine.Playables
{
    /// <summary>A handle to a playable; none is ever made valid here (nothing plays).</summary>
    public struct Playable
    {
    }

    public static class PlayableExtensions
    {
        /// <summary>Sets the local time of a valid playable; an invalid one, the only kind here, is left as is.</summary>
        public static void SetTime<U>(this U playable, double value) where U : struct
        {
        }
    }
}
