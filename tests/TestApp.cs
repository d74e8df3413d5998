using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using WelviDor.ControlSystem;
using WelviDor.Player;
using WelviDor.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelviDor.Tests
{
    /// <summary>
    /// Starts the app as the player does and records what it prints.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter previous = Console.Out;

        public PlayerScene scene { get; }
        public Commands commands { get; }

        public TestApp(bool useSamples = true)
        {
            Console.SetOut(TextWriter.Synchronized(output));
            // Without a story server fixture the story hosts point at a closed local port, so no
            // test reaches out of this machine.
            WebHosts.mappingOverride ??= "api.storyservice.example=127.0.0.1:9,assets.example:8081=127.0.0.1:9";
            // The cache is the fixture's, or one a test prepared, never the user's own.
            string tests = Path.Combine(Path.GetTempPath(), "welvidor-tests");
            if (ServerFixture.active != null)
                Application.persistentDataPath = ServerFixture.active.cache;
            else if (!Application.persistentDataPath.StartsWith(tests))
                Application.persistentDataPath = Path.Combine(tests, "empty");
            scene = SceneBuilder.Build(useSamples);
            commands = new Commands(scene, output);
            Program.Launch();
        }

        public string Output => output.ToString();

        /// <summary>
        /// Runs typed player lines and returns what they printed.
        /// </summary>
        public string Run(params string[] lines)
        {
            int start = output.GetStringBuilder().Length;
            foreach (string line in lines)
                commands.Execute(line);
            return output.ToString().Substring(start);
        }

        /// <summary>
        /// The scene object with that name, an active one first when several share it.
        /// </summary>
        public static GameObject Find(string name)
        {
            return SceneObjects.All().Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).First();
        }

        /// <summary>
        /// A component of the open scene's control with that name (as the touch commands find it).
        /// </summary>
        public static T Control<T>(string name)
        {
            return SceneObjects.Control(name).GetComponent<T>();
        }

        public static T Find<T>(string name)
        {
            return Find(name).GetComponent<T>();
        }

        /// <summary>
        /// Steps frames until the condition holds; fails after the given number of frames.
        /// </summary>
        public static void Until(Func<bool> condition, int frames = 300)
        {
            for (int i = 0; i < frames && !condition(); i++)
                Commands.Step();
            Assert.True(condition(), "condition not reached");
        }

        /// <summary>
        /// Clicks a story in the list once the list takes clicks, and waits until its first scene
        /// runs (or, with no scenes, until the story screen shows).
        /// </summary>
        public StoryControl Open(string name)
        {
            Until(() => Find("Stories").transform.children.Any(c => c.name == name) && Find<InfoPanel>("InfoPanel").isHidden);
            Run($"click {name}");
            Until(() => !scene.screens.storyScreen.isHidden && (SceneObjects.Story().count == 0 || (SceneObjects.CurrentScene() && SceneObjects.CurrentScene().isRunning)));
            return SceneObjects.Story();
        }

        public void Dispose()
        {
            Console.SetOut(previous);
        }
    }
}
