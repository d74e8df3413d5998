// The host program: builds the scene in code, runs frames and turns typed lines into user input.
using System;
using System.Linq;

namespace WelviDor.Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PlayerScene scene = SceneBuilder.Build(args.Contains("--samples"));
            Commands commands = new Commands(scene, Console.Out);
            Launch();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!commands.Execute(line))
                    break;
            }
            return 0;
        }

        /// <summary>
        /// The first frame runs Awake/Start, as Unity does when the scene loads; then the app, which
        /// starts in front, gets OnApplicationPause(false) and OnApplicationFocus(true).
        /// </summary>
        public static void Launch()
        {
            UnityEngine.EngineLoop.Step();
            UnityEngine.EngineLoop.SendApplicationPause(false);
            UnityEngine.EngineLoop.SendApplicationFocus(true);
        }
    }
}
