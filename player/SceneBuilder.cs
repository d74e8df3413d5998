// Builds in code the scene objects a Unity scene file would hold, with their serialized fields set.
using UnityEngine;

namespace WelviDor.Player
{
    /// <summary>
    /// The scene objects the host built; tests reach the app through them.
    /// </summary>
    public sealed class PlayerScene
    {
        public Samples samples;
    }

    public static class SceneBuilder
    {
        /// <summary>
        /// Starts from an empty engine, then builds the scene. Nothing runs until the first frame.
        /// </summary>
        public static PlayerScene Build(bool useSamples)
        {
            EngineLoop.Reset();
            PlayerScene scene = new PlayerScene();
            scene.samples = new GameObject("Samples").AddComponent<Samples>();
            return scene;
        }
    }
}
