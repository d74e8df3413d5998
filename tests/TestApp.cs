using System;
using System.IO;
using UnityEngine;
using WelviDor.Player;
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
            Console.SetOut(output);
            scene = SceneBuilder.Build(useSamples);
            commands = new Commands(scene, output);
            EngineLoop.Step();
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

        public void Dispose()
        {
            Console.SetOut(previous);
        }
    }
}
