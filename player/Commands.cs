// Turns the player's typed lines into user actions delivered through the input paths the game listens to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lean.Touch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using WelviDor.ControlSystem;
using WelviDor.Object;

namespace WelviDor.Player
{
    public sealed class Commands
    {
        /// <summary>
        /// Moves a drag or pinch is split into, one a frame apart.
        /// </summary>
        private const int steps = 5;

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
                        Wait(Number(words[1]));
                        break;
                    case "key":
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                        // Down on one frame, released on the next.
                        Frames(2);
                        break;
                    case "click":
                        Click(Rest(words, 1, 0));
                        break;
                    case "set":
                        SetValue(Rest(words, 1, 1), words[words.Length - 1]);
                        break;
                    case "tap":
                        Tap(Rest(words, 1, 0));
                        break;
                    case "drag":
                        Drag(Rest(words, 1, 2), new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1])));
                        break;
                    case "pinch":
                        Pinch(Rest(words, 1, 1), Number(words[words.Length - 1]));
                        break;
                    case "show":
                        new ScreenPrinter(output).Print(scene);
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

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The words between the command and the trailing arguments: a name may hold spaces.
        /// </summary>
        private static string Rest(string[] words, int from, int trailing)
        {
            if (words.Length - trailing <= from)
                throw new IndexOutOfRangeException("missing name");
            return string.Join(" ", words.Skip(from).Take(words.Length - from - trailing));
        }

        /// <summary>
        /// Runs frames; web requests in flight get a moment to answer before each one, so a run
        /// does not depend on the machine's speed.
        /// </summary>
        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Step();
        }

        /// <summary>
        /// One frame, once the web requests in flight have had a moment to answer.
        /// </summary>
        public static void Step()
        {
            UnityWebRequest.WaitForPending(2000);
            EngineLoop.Step();
        }

        private static void Wait(float seconds)
        {
            Frames(Math.Max(1, (int)Math.Ceiling(seconds / EngineLoop.frameTime - 1e-4)));
        }

        #region UI

        private void Click(string name)
        {
            if (!SceneObjects.WithName(name).Any(UserInput.Click))
                output.WriteLine($"cannot click: {name}");
            Frames(1);
        }

        private void SetValue(string name, string value)
        {
            if (!SceneObjects.WithName(name).Any(target => UserInput.SetValue(target, value)))
                output.WriteLine($"cannot set: {name}");
            Frames(1);
        }

        #endregion

        #region Touch

        private void Tap(string name)
        {
            if (!ScreenPosition(name, out Vector2 position))
                return;
            LeanTouch.SimulateDown(0, position);
            LeanTouch.SimulateUp(0);
            Frames(3);
        }

        /// <summary>
        /// A scene control is dragged with one finger; any other object gets a UI drag.
        /// </summary>
        private void Drag(string name, Vector2 delta)
        {
            if (!TryScreenPosition(name, out Vector2 start))
            {
                DragUI(name, delta);
                return;
            }
            LeanTouch.SimulateDown(0, start);
            for (int i = 1; i <= steps; i++)
                LeanTouch.SimulateMove(0, start + Vector2.Multiply(delta, i / (float)steps));
            LeanTouch.SimulateUp(0);
            Frames(steps + 3);
        }

        private void DragUI(string name, Vector2 delta)
        {
            foreach (GameObject target in SceneObjects.WithName(name))
            {
                PointerEventData pointer = UserInput.BeginDrag(target, Vector2.zero);
                if (pointer == null)
                    continue;
                for (int i = 0; i < steps; i++)
                {
                    Frames(1);
                    UserInput.Drag(pointer, Vector2.Multiply(delta, 1f / steps));
                }
                Frames(1);
                UserInput.EndDrag(pointer);
                Frames(2);
                return;
            }
            output.WriteLine($"cannot drag: {name}");
        }

        /// <summary>
        /// Two fingers around the control move apart (factor above 1) or together.
        /// </summary>
        private void Pinch(string name, float factor)
        {
            if (!ScreenPosition(name, out Vector2 center))
                return;
            Vector2 half = new Vector2(50f, 0f);
            LeanTouch.SimulateDown(0, center - half);
            LeanTouch.SimulateDown(1, center + half);
            for (int i = 1; i <= steps; i++)
            {
                float scale = 1f + (factor - 1f) * i / steps;
                LeanTouch.SimulateMove(0, center - Vector2.Multiply(half, scale));
                LeanTouch.SimulateMove(1, center + Vector2.Multiply(half, scale));
            }
            LeanTouch.SimulateUp(0);
            LeanTouch.SimulateUp(1);
            Frames(steps + 3);
        }

        /// <summary>
        /// Where the control appears on screen through the current scene's camera; a name "X,Y"
        /// is that screen point (pixels from the bottom left).
        /// </summary>
        private bool ScreenPosition(string name, out Vector2 position)
        {
            if (TryScreenPosition(name, out position))
                return true;
            output.WriteLine($"cannot touch: {name}");
            return false;
        }

        private static bool TryScreenPosition(string name, out Vector2 position)
        {
            if (ScreenPoint(name, out position))
                return true;
            GameObject control = SceneObjects.Control(name);
            Camera camera = SceneObjects.CurrentScene()?.mainCamera;
            if (control == null || camera == null)
                return false;
            Collider collider = control.GetComponent<Collider>();
            Vector3 world = collider != null ? collider.bounds.center : control.transform.position;
            position = camera.WorldToScreenPoint(world);
            return true;
        }

        private static bool ScreenPoint(string name, out Vector2 point)
        {
            point = Vector2.zero;
            string[] parts = name.Split(',');
            if (parts.Length != 2
                || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                return false;
            point = new Vector2(x, y);
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Finds what the user names: scene objects by name, story controls by name or id.
    /// </summary>
    public static class SceneObjects
    {
        public static IEnumerable<GameObject> All()
        {
            Stack<Transform> pending = new Stack<Transform>(EngineLoop.GetRootGameObjects().Reverse().Select(g => g.transform));
            while (pending.Count > 0)
            {
                Transform next = pending.Pop();
                yield return next.gameObject;
                for (int i = next.children.Count - 1; i >= 0; i--)
                    pending.Push(next.children[i]);
            }
        }

        public static IEnumerable<GameObject> WithName(string name)
        {
            return All().Where(g => g.activeInHierarchy && string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public static StoryControl Story()
        {
            return (StoryControl)UnityEngine.Object.FindObjectOfType(typeof(StoryControl));
        }

        public static SceneControl CurrentScene()
        {
            StoryControl story = Story();
            return story ? story.currentScene : null;
        }

        /// <summary>
        /// A control of the current scene named by its properties' name, its object name or its id,
        /// also one inside a flip card or on a matching board; "NAME#N" picks the Nth control with
        /// that name, "BOARD ROW COLUMN" the card at that place (from 1) of the named board.
        /// </summary>
        public static GameObject Control(string name)
        {
            SceneControl current = CurrentScene();
            if (!current)
                return null;
            int nth = 1;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int number))
            {
                nth = number;
                name = name.Substring(0, hash).TrimEnd();
            }
            ObjectControl found = Controls(current).Where(c => Named(c, name)).Skip(nth - 1).FirstOrDefault();
            if (found)
                return found.gameObject;
            return BoardCard(current, name);
        }

        /// <summary>
        /// The scene's controls, then those inside them (flip card sides, board cards).
        /// </summary>
        private static IEnumerable<ObjectControl> Controls(SceneControl scene)
        {
            List<ObjectControl> controls = scene.GetControls<ObjectControl>();
            return controls.Concat(controls.SelectMany(c => c.GetComponentsInChildren<ObjectControl>().Where(inner => inner != c)));
        }

        private static bool Named(ObjectControl control, string name)
        {
            // Control.name is the properties' name; reading properties would sync them first.
            return string.Equals(control.gameObject.name, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(control.name, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(control.id.ToString(), name, StringComparison.OrdinalIgnoreCase);
        }

        private static GameObject BoardCard(SceneControl scene, string name)
        {
            string[] words = name.Split(' ');
            if (words.Length < 3 || !int.TryParse(words[words.Length - 2], out int row) || !int.TryParse(words[words.Length - 1], out int column))
                return null;
            string boardName = string.Join(" ", words.Take(words.Length - 2));
            MatchingBoardControl board = Controls(scene).OfType<MatchingBoardControl>().FirstOrDefault(b => Named(b, boardName));
            Checkerpiece piece = board ? board.checkerboard.pieces.FirstOrDefault(p => p && p.location.row == row - 1 && p.location.column == column - 1) : null;
            return piece ? piece.gameObject : null;
        }
    }
}
