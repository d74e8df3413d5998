// Stand-in for Unity's SplashScreen: this host shows no splash, so it is always finished.
namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        public static bool isFinished
        {
            get { return true; }
        }
    }
}
