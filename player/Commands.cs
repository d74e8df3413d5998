// Turns the player's typed lines into user actions delivered through the input paths the game listens to.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace WelviDor.Player
{
    public sealed class Commands
    {
        private readonly PlayerScene scene;
        private readonly TextWriter output;

        public Commands(PlayerScene scene, TextWriter output)
        {
            this.scene = scene;
            this.output = output;
        }

        /// <summary>
        /// Runs one typed line; returns false when the player should quit.
        /// </summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            try
            {
                switch (words[0])
                {
                    case "quit":
                        return false;
                    case "wait":
                        EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "key":
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                        // Down on one frame, released on the next.
                        EngineLoop.Step();
                        EngineLoop.Step();
                        break;
                    default:
                        output.WriteLine($"unknown command: {words[0]}");
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                output.WriteLine($"bad command: {line.Trim()} ({e.Message})");
            }
            return true;
        }
    }
}
