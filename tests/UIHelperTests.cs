/*
 * Tests for UI helper components that no player screen places by itself. Each test builds objects
 * under the test app's canvas, sets private serialized fields through SceneFields while the object
 * is still inactive, and then activates it. It then drives time with app.Run wait scripts or
 * single EngineLoop.Step calls and checks positions, values and event counts. Node and ButtonNode
 * supply the objects, and the SwipePanel and Swipe helpers build a swipe panel and play a gesture
 * on it.
 */
using System.Linq;
using Lean.Touch;
using TMPro;
using Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelviDor.ControlSystem;
using WelviDor.UI;
using Xunit;

namespace WelviDor.Tests
{
    /// <summary>
    /// The helper components no screen of the player places, each put on objects built here with
    /// its serialized fields set before activation, as a scene load would.
    /// </summary>
    public class UIHelperTests
    {
        /// <summary>
        /// An inactive UI object under the app's canvas; activate it once its fields are set.
        /// </summary>
        private static GameObject Node(TestApp app, string name)
        {
            GameObject node = new GameObject(name);
            node.AddComponent<RectTransform>();
            // Deactivating before any component is added means Unity delays Awake and OnEnable of
            // later components until activation, so they first run with the fields the test has
            // set.
            node.SetActive(false);
            // The node is parented without keeping its world position, so its anchored position
            // starts at zero inside the canvas, which the swipe and tween tests start from.
            node.transform.SetParent(app.scene.canvas, false);
            return node;
        }

        private static Button ButtonNode(TestApp app, string name)
        {
            GameObject node = Node(app, name);
            // A button needs no fields, so the node is activated before the Button is added and
            // the button is live at once.
            node.SetActive(true);
            return node.AddComponent<Button>();
        }

        [Fact]
        public void J55_CameraFaderFadesTheModelsNearItByDistance()
        {
            using (new ServerFixture())
            using (TestApp app = new TestApp())
            {
                // Only this test needs scene models, so it opens the "No Audio" project under a
                // ServerFixture and takes Bear and Bear 2 from that scene.
                app.Open("No Audio");
                ModelControl bear = EditorTests.Control<ModelControl>("Bear"), bear2 = EditorTests.Control<ModelControl>("Bear 2");
                GameObject fader = new GameObject("Fader");
                fader.transform.position = bear.transform.position + new Vector3(1f, 0f, 0f);
                fader.AddComponent<CameraFader>();
                // A CameraFader has no fields to set, so it works as soon as it is added, and the
                // wait gives it frames to write the material property.
                app.Run("wait 0.1");
                // Bear is 1 away: (1 - 0.5²) / (2² - 0.5²); Bear 2 is 3 away, beyond maxClip.
                Assert.Equal(0.2f, bear.renderer.material.GetFloat("_Fader"), 4);
                // Bear 2's material never gets the property written at all, which is stronger than
                // a value of zero.
                Assert.DoesNotContain("_Fader", bear2.renderer.material.propertiesSet);
                // At 0.4 away, which is inside the 0.5 minimum, the formula gives (0.16 − 0.25) /
                // 3.75, a negative number, and the fader reports 0.
                bear.transform.position = fader.transform.position + new Vector3(0f, 0.4f, 0f);
                app.Run("wait 0.1");
                Assert.Equal(0f, bear.renderer.material.GetFloat("_Fader"));
            }
        }

        private static SwipePanel SwipePanel(TestApp app, bool horizontal, Vector2 min, Vector2 max)
        {
            GameObject node = Node(app, "Swipe");
            SwipePanel panel = node.AddComponent<SwipePanel>();
            SceneFields.Set(panel, "horizontal", horizontal);
            SceneFields.Set(panel, "minPosition", min);
            SceneFields.Set(panel, "maxPosition", max);
            // The snap takes 0.5 s, which is why the tests wait 0.6 s before checking a final
            // position.
            SceneFields.Set(panel, "duration", 0.5f);
            SceneFields.Set(panel, "leanFingerDown", node.AddComponent<LeanFingerDown>());
            SceneFields.Set(panel, "leanFingerUp", node.AddComponent<LeanFingerUp>());
            node.SetActive(true);
            return panel;
        }

        /// <summary>
        /// A finger goes down, the panel is dragged to a position (by whatever drags it), the finger
        /// goes up.
        /// </summary>
        private static void Swipe(SwipePanel panel, Vector2 to)
        {
            LeanTouch.SimulateDown(0, new Vector2(100f, 100f));
            // The step lets the panel see the finger go down before its position changes. The drag
            // itself is simulated by writing anchoredPosition directly.
            EngineLoop.Step();
            panel.rectTransform.anchoredPosition = to;
            LeanTouch.SimulateUp(0);
            EngineLoop.Step();
        }

        [Fact]
        public void J18_SwipePanelSnapsToTheSideTheFingerMovedItTowards()
        {
            using (TestApp app = new TestApp())
            {
                SwipePanel panel = SwipePanel(app, true, Vector2.zero, new Vector2(300f, 0f));
                Swipe(panel, new Vector2(40f, 0f));
                app.Run("wait 0.2");
                // At 0.2 s of a 0.5 s snap, the panel lies strictly between 40 and 300, so it
                // animates rather than jumping. A move of 40 from 0 toward 300 picks the maximum.
                Assert.InRange(panel.rectTransform.anchoredPosition.x, 41f, 299f);
                app.Run("wait 0.4");
                Assert.Equal(new Vector2(300f, 0f), panel.rectTransform.anchoredPosition);
                // Moving from 300 back to 250 goes toward the minimum, so the panel snaps to zero.
                Swipe(panel, new Vector2(250f, 0f));
                app.Run("wait 0.6");
                Assert.Equal(Vector2.zero, panel.rectTransform.anchoredPosition);
            }
        }

        [Fact]
        public void SwipePanelStaysOnATapStopsOnAFingerAndMayRunVertically()
        {
            using (TestApp app = new TestApp())
            {
                SwipePanel panel = SwipePanel(app, true, Vector2.zero, new Vector2(300f, 0f));
                // A horizontal panel moved only along y has no change in x, so no snap happens and
                // the y offset of 50 is kept.
                Swipe(panel, new Vector2(0f, 50f));
                app.Run("wait 0.6");
                Assert.Equal(new Vector2(0f, 50f), panel.rectTransform.anchoredPosition);
                Swipe(panel, new Vector2(10f, 0f));
                app.Run("wait 0.2");
                // A finger going down while the snap from 10 toward 300 is running halts it where
                // it is.
                LeanTouch.SimulateDown(0, Vector2.zero);
                app.Run("wait 0.1");
                Vector2 stopped = panel.rectTransform.anchoredPosition;
                app.Run("wait 0.6");
                Assert.Equal(stopped, panel.rectTransform.anchoredPosition);
                Assert.InRange(stopped.x, 11f, 299f);
                // The finger is released, with one step, so the next panel does not start with a
                // finger already held.
                LeanTouch.SimulateUp(0);
                EngineLoop.Step();

                // The vertical panel goes to y −20, which is toward −200. The snap sets the whole
                // vector to the minimum, so the stray x of 50 is reset to 0.
                panel = SwipePanel(app, false, new Vector2(0f, -200f), new Vector2(0f, 200f));
                Swipe(panel, new Vector2(50f, -20f));
                app.Run("wait 0.6");
                Assert.Equal(new Vector2(0f, -200f), panel.rectTransform.anchoredPosition);
            }
        }

        [Fact]
        public void J18_SelectableToggleButtonReportsADeselectUnlessItsConstraintTookTheSelection()
        {
            using (TestApp app = new TestApp())
            {
                // Menu carries the toggle, Other is an unrelated button, and MenuItem is the
                // constraint whose selection counts as staying inside the menu.
                GameObject node = ButtonNode(app, "Menu").gameObject;
                SelectableToggleButton toggle = node.AddComponent<SelectableToggleButton>();
                ButtonNode(app, "Other");
                SceneFields.Set(toggle, "constraint", ButtonNode(app, "MenuItem").gameObject);
                int deselected = 0;
                UnityEvent onDeselect = new UnityEvent();
                onDeselect.AddListener(() => deselected++);
                SceneFields.Set(toggle, "onDeselect", onDeselect);

                // Moving the selection from Menu to its constraint never reports a deselect, even
                // after waiting.
                app.Run("click Menu", "click MenuItem", "wait 0.2");
                Assert.Equal(0, deselected);
                // Selecting Other does not report a deselect in the same frame. The report arrives
                // only once 0.1 s has passed.
                app.Run("click Menu", "click Other");
                Assert.Equal(0, deselected);
                app.Run("wait 0.1");
                Assert.Equal(1, deselected);
                // Selected again within 0.1 s, the pending deselect is dropped.
                app.Run("click Menu");
                // The selection is dropped and taken back within one frame, and the later wait
                // confirms that the count stays at 1.
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(node);
                app.Run("wait 0.2");
                Assert.Equal(1, deselected);
            }
        }

        [Fact]
        public void J18_ImageAndTextTogglesFollowTheirToggle()
        {
            using (TestApp app = new TestApp())
            {
                GameObject node = Node(app, "Sound");
                // Both helpers sit on one node and follow the same Toggle, which is exposed as
                // images.toggle.
                ImageToggle images = node.AddComponent<ImageToggle>();
                GameObject on = Node(app, "On"), off = Node(app, "Off");
                SceneFields.Set(images, "onImage", on);
                SceneFields.Set(images, "offImage", off);
                TextToggle text = node.AddComponent<TextToggle>();
                TextMeshProUGUI label = Node(app, "SoundLabel").AddComponent<TextMeshProUGUI>();
                SceneFields.Set(text, "m_text", label);
                node.SetActive(true);
                int imageEvents = 0, textEvents = 0;
                images.onValueChanged += sender => imageEvents++;
                text.onValueChanged += sender => textEvents++;
                // Setting text writes straight through to the TextMeshProUGUI label set in m_text.
                text.text = "Sound";
                Assert.Equal("Sound", label.text);

                app.Run("click Sound");
                Assert.True(on.activeSelf && !off.activeSelf && images.value && text.value);
                Assert.Equal(1, imageEvents);
                Assert.Equal(1, textEvents);
                // SetValue changes only the ImageToggle's own state and images, and it raises that
                // component's event. The shared Toggle and the TextToggle stay on.
                images.SetValue(false);
                Assert.True(!on.activeSelf && off.activeSelf && !images.value);
                Assert.True(images.toggle.isOn && text.value);
                Assert.Equal(2, imageEvents);

                // Disabled, it lets go of the Toggle.
                images.enabled = false;
                // After the component is disabled, a click leaves its images and event count as
                // they were.
                app.Run("click Sound");
                Assert.True(off.activeSelf);
                Assert.Equal(2, imageEvents);
            }
        }

        [Fact]
        public void J18_TweenUIMoveTweensBetweenStartAndEnd()
        {
            using (TestApp app = new TestApp())
            {
                GameObject node = Node(app, "Drawer");
                node.SetActive(true);
                TweenUIMove tween = node.AddComponent<TweenUIMove>();
                tween.Start = new Vector2(0f, 0f);
                tween.End = new Vector2(0f, 100f);
                tween.Duration = 0.5f;
                int ended = 0, started = 0;
                tween.OnToEndComplete.AddListener(() => ended++);
                tween.OnToStartComplete.AddListener(() => started++);
                RectTransform rect = tween.rectTransform;
                // The rect starts at 40 rather than at Start, so the first tween runs from the
                // current position.
                rect.anchoredPosition = new Vector2(0f, 40f);

                tween.TweenToEnd();
                app.Run("wait 0.2");
                // The range excludes 40, so after 0.2 s the rect has moved toward End without
                // reaching it, and no completion has fired yet.
                Assert.InRange(rect.anchoredPosition.y, 41f, 99f);
                Assert.Equal(0, ended);
                app.Run("wait 0.4");
                Assert.Equal(tween.End, rect.anchoredPosition);
                Assert.Equal(1, ended);

                // SetToStart jumps to Start first; SetStart places it at once, then reports.
                tween.SetToStart = true;
                rect.anchoredPosition = new Vector2(0f, 90f);
                tween.TweenToEnd();
                app.Run("wait 0.1");
                // With SetToStart, the 90 is discarded: after 0.1 s the rect is near 0, so the
                // tween restarted from Start.
                Assert.InRange(rect.anchoredPosition.y, 1f, 30f);
                float seen = -1f;
                // The listener records the position at the moment OnToStartComplete fires, which
                // shows whether SetStart moved the rect before reporting.
                tween.OnToStartComplete.AddListener(() => seen = rect.anchoredPosition.y);
                app.Run("wait 0.5");
                tween.SetStart();
                Assert.Equal(0f, seen);
                Assert.Equal(Vector2.zero, rect.anchoredPosition);
                // Only SetStart raised OnToStartComplete. Tweening to End never counts as a start
                // completion.
                Assert.Equal(1, started);
            }
        }

        [Fact]
        public void J18_WorldspaceCanvasResizerFitsTheViewAndFollowsTheCameraSize()
        {
            using (TestApp app = new TestApp())
            {
                // A new Camera is perspective with Unity's default 60° field of view, so the half
                // angle is 30°. At z −10 it is 10 units from a canvas at z 0.
                Camera camera = new GameObject("CanvasCamera").AddComponent<Camera>();
                camera.transform.position = new Vector3(0f, 0f, -10f);
                GameObject node = Node(app, "WorldCanvas");
                // The node is moved out of the app canvas to the root, so its own Canvas is the
                // top one and sits at the world origin.
                node.transform.SetParent(null, false);
                Canvas canvas = node.AddComponent<Canvas>();
                canvas.renderMode = RenderMode.WorldSpace;
                canvas.worldCamera = camera;
                WorldspaceCanvasResizer resizer = node.AddComponent<WorldspaceCanvasResizer>();
                node.SetActive(true);

                // The view 10 units away is 2·tan(30°)·10 high, in the screen's 16:9.
                float height = 2f * Mathf.Tan(30f * Mathf.Deg2Rad) * 10f;
                Assert.Equal(height, resizer.rectTransform.sizeDelta.y, 3);
                // The width is the height times 1280/720, the test screen's size.
                Assert.Equal(height * 1280f / 720f, resizer.rectTransform.sizeDelta.x, 3);
                camera.orthographicSize = 10f;
                app.Run("wait 0.1");
                // The asserted scale of 2 is the new orthographic size of 10 over Unity's default
                // orthographic size of 5.
                Assert.Equal(Vector3.one * 2f, node.transform.localScale);

                // A canvas that is not in world space keeps its size and scale.
                GameObject flat = Node(app, "FlatCanvas");
                // A new Canvas keeps its default screen-space render mode, so the camera
                // assignment alone does not make the resizer act.
                flat.AddComponent<Canvas>().worldCamera = camera;
                resizer = flat.AddComponent<WorldspaceCanvasResizer>();
                flat.SetActive(true);
                camera.orthographicSize = 20f;
                app.Run("wait 0.1");
                // 100 by 100 is a RectTransform's default sizeDelta, so the resizer left it
                // untouched.
                Assert.Equal(new Vector2(100f, 100f), resizer.rectTransform.sizeDelta);
                Assert.Equal(Vector3.one, flat.transform.localScale);
            }
        }

        [Fact]
        public void J18_SceneLoaderShowsTheLoadProgressOnItsSlider()
        {
            using (TestApp app = new TestApp())
            {
                GameObject node = Node(app, "Loader");
                Slider slider = node.AddComponent<Slider>();
                SceneFields.Set(node.AddComponent<SceneLoader>(), "progress", slider);
                node.SetActive(true);
                // The load reports up to 0.9 before it activates; the slider shows that as 0..1.
                string values = string.Join(" ", Enumerable.Range(0, 4).Select(i => { EngineLoop.Step(); return slider.value.ToString("0.00"); }));
                Assert.Equal("0.00 0.33 0.67 0.67", values);
            }
        }
    }
}
