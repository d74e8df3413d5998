// Stand-in for Unity's Time: every frame lasts EngineLoop.frameTime.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime
        {
            get { return EngineLoop.frameTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return EngineLoop.frameTime; }
        }
    }
}
