// Prints what the screen shows: open screens with their texts and controls, then the current story scene.
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WelviDor.ControlSystem;
using WelviDor.Object;
using WelviDor.UI;
using Screen = WelviDor.UI.Screen;

namespace WelviDor.Player
{
    /// <summary>
    /// Writes a plain-text listing of the visible screens and the current story scene to the given
    /// writer, one line per item.
    /// </summary>
    public sealed class ScreenPrinter
    {
        /// <summary>
        /// Only written to; the writer is given by the caller, and this class never flushes or
        /// closes it.
        /// </summary>
        private readonly TextWriter output;

        public ScreenPrinter(TextWriter output)
        {
            this.output = output;
        }

        public void Print(PlayerScene scene)
        {
            ScreenManager screens = scene.screens;
            // If no "Version" child exists, Text returns an empty string and the line reads just
            // "version ".
            output.WriteLine($"version {Text(screens.transform.children.FirstOrDefault(c => c.name == "Version"))}");
            if (scene.debugPanel.activeInHierarchy)
                output.WriteLine("debug panel");
            // Screens are listed in this fixed order whatever order they were opened in, and
            // hidden ones are left out.
            foreach (Screen screen in new Screen[] { screens.startScreen, screens.storyScreen, screens.settingsScreen, screens.languageScreen, screens.aboutScreen })
            {
                if (screen.isHidden)
                    continue;
                output.WriteLine($"screen {screen.name}");
                foreach (Transform child in screen.transform.children)
                    PrintUI(child, 1);
            }
            PrintStory();
        }

        private static string Text(Transform node)
        {
            // A missing node or a node without text both give an empty string.
            TMP_Text text = node ? node.GetComponent<TMP_Text>() : null;
            return text ? text.text : string.Empty;
        }

        /// <summary>
        /// Visible nodes only: inactive objects and hidden panels are skipped with what they hold.
        /// </summary>
        private void PrintUI(Transform node, int depth)
        {
            GameObject go = node.gameObject;
            // Only this node's own flag is checked. The recursion never enters an inactive node,
            // so its ancestors are already known to be active.
            if (!go.activeSelf)
                return;
            if (Hidden(go))
                return;
            string indent = new string(' ', depth * 2);
            string line = Describe(go);
            if (line != null)
                output.WriteLine(indent + line);
            // Buttons, toggles, sliders and dropdowns are printed as one line; their inner labels
            // and slider panels are not listed.
            if (go.GetComponent<Selectable>())
                return;
            foreach (Transform child in node.children)
                PrintUI(child, line == null ? depth : depth + 1);
        }

        /// <summary>
        /// A panel is hidden through its CanvasGroup.
        /// </summary>
        private static bool Hidden(GameObject go)
        {
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            // Needs both a Panel and a CanvasGroup whose alpha is at most 0. A CanvasGroup on a
            // non-panel never hides anything.
            return go.GetComponent<Panel>() && group && group.alpha <= 0f;
        }

        private static string Describe(GameObject go)
        {
            // The volume toggle is also a Button, so it is checked first. A slider value of 0.5
            // with its panel visible prints "button Volume (volume 0.5, slider shown)".
            Slider slider = go.GetComponent<VolumeSliderToggle>() ? go.GetComponentInChildren<Slider>() : null;
            if (slider)
                return $"button {go.name} (volume {Number(slider.value)}{(Hidden(slider.transform.parent.gameObject) ? string.Empty : ", slider shown")})";
            if (go.GetComponent<Button>())
                return $"button {go.name}";
            if (go.GetComponent<Toggle>() is Toggle toggle)
                return $"toggle {go.name} {(toggle.isOn ? "on" : "off")}";
            if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
                return $"dropdown {go.name} [{string.Join(" | ", dropdown.options)}] = {dropdown.value}";
            // Texts that are empty print nothing, so empty labels add no line or indentation.
            if (go.GetComponent<TMP_Text>() is TMP_Text text && !string.IsNullOrEmpty(text.text))
                return $"text {go.name}: {text.text}";
            return null;
        }

        private void PrintStory()
        {
            // With no story or no current scene, the scene section is left out.
            StoryControl story = SceneObjects.Story();
            SceneControl current = story ? story.currentScene : null;
            if (!current)
                return;
            // The index is shown counting from one: index 0 of 3 scenes prints "(1/3)".
            output.WriteLine($"scene {current.name} ({story.currentIndex + 1}/{story.count})");
            foreach (ObjectControl control in current.GetControls<ObjectControl>())
                PrintControl(control, 1);
        }

        /// <summary>
        /// A control, then those inside it (flip card sides, board cards) one level deeper. Names
        /// come from Control.name: reading properties would first write the live state into them.
        /// </summary>
        private void PrintControl(ObjectControl control, int depth)
        {
            Transform t = control.transform;
            // The type name loses every "Control" and is lower-cased: "FlipCardControl" becomes
            // "flipcard". Position and rotation are in world space; scale is local.
            string line = $"{new string(' ', depth * 2)}{control.GetType().Name.Replace("Control", string.Empty).ToLowerInvariant()} "
                + $"{control.name} [{control.id}] "
                + $"position {Vector(t.position)} rotation {Vector(t.eulerAngles)} scale {Vector(t.localScale)} "
                + (control.isHidden ? "hidden" : "visible");
            Checkerpiece piece = control.GetComponent<Checkerpiece>();
            if (piece)
                line += $" at {piece.location.row + 1} {piece.location.column + 1}";
            if (control is FlipCardControl card && card.flipCard.isFlipped)
                line += " flipped";
            TextObject text = control.GetComponent<TextObject>();
            if (text)
                line += $" text \"{text.content}\"";
            ImageObject image = control.GetComponent<ImageObject>();
            if (image && image.image.sprite)
                line += $" image {image.image.sprite.name}";
            output.WriteLine(line);
            foreach (ObjectControl inner in control.GetComponentsInChildren<ObjectControl>())
            {
                // The owner test keeps only controls directly inside this one. Deeper ones are
                // printed by their own owner, so nothing is listed twice.
                if (inner != control && Owner(inner) == control)
                    PrintControl(inner, depth + 1);
            }
        }

        /// <summary>
        /// The nearest control above this one in the hierarchy.
        /// </summary>
        private static ObjectControl Owner(ObjectControl control)
        {
            // Starts at the parent, so a control is never its own owner.
            for (Transform parent = control.transform.parent; parent; parent = parent.parent)
            {
                ObjectControl owner = parent.GetComponent<ObjectControl>();
                if (owner)
                    return owner;
            }
            return null;
        }

        private static string Number(float value)
        {
            // Up to two decimals with a dot in every locale: 2 prints "2", 0.5 prints "0.5" and
            // 1.234 prints "1.23".
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static string Vector(Vector3 v)
        {
            return $"({Number(v.x)}, {Number(v.y)}, {Number(v.z)})";
        }
    }
}
