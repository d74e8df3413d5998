// Stand-in for Unity's Canvas and RenderMode (state only: nothing is drawn).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Set by the host as a scene file would; the game only reads it.
        /// </summary>
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        /// <summary>
        /// Set by the host as a scene file would; the game only reads it.
        /// </summary>
        public Camera worldCamera { get; internal set; }
    }
}
