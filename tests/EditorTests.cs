using System;
using System.Linq;
using UnityEngine;
using WelviDor.ActionSystem;
using WelviDor.ControlSystem;
using Xunit;

namespace WelviDor.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Opens a listed story through the player's clicks and waits for its first scene.
        /// </summary>
        internal static void OpenStory(TestApp app, string name)
        {
            TestApp.Until(() => TestApp.Find("Stories").transform.children.Count > 0 && TestApp.Find<WelviDor.UI.InfoPanel>("InfoPanel").isHidden);
            app.Run($"click {name}");
            TestApp.Until(() => !app.scene.screens.storyScreen.isHidden);
        }

        /// <summary>
        /// The live control of the open story with that name.
        /// </summary>
        internal static T Control<T>(string name) where T : Control
        {
            return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
        }
    }
}
