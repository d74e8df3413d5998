// Builds in code the scene objects and prefabs a Unity scene file would hold, with their serialized fields set.
using System;
using System.IO;
using Lean.Touch;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelviDor.ControlSystem;
using WelviDor.Gestures;
using WelviDor.Object;
using WelviDor.Services;
using WelviDor.UI;
using Screen = WelviDor.UI.Screen;

namespace WelviDor.Player
{
    /// <summary>
    /// The scene objects the host built; the commands and the tests reach the app through them.
    /// </summary>
    public sealed class PlayerScene
    {
        /// <summary>
        /// Parent of everything Build creates except the prefab templates. Those hang under a
        /// separate inactive "Prefabs" object that is never put under this root.
        /// </summary>
        public GameObject root;
        public RectTransform canvas;
        public ScreenManager screens;
        public StoryPlayer storyPlayer;
        public ControlFactory controlFactory;
        public Analytics analytics;
        public Samples samples;
        public GameObject debugPanel;
        /// <summary>
        /// BuildStoryView fills these two while it builds the story view. They are the same SceneUI
        /// components that the StoryUIController gets as sceneA and sceneB.
        /// </summary>
        public SceneUI sceneA, sceneB;
    }

    /// <summary>
    /// Builds the player's object tree in code and returns the objects that matter in a
    /// PlayerScene. Every component is added first, then its private serialized fields are filled
    /// through SceneFields by name. Build is the only entry point; the other builders are called
    /// from it in a fixed order.
    /// </summary>
    public static class SceneBuilder
    {
        // Layers of the scene slots (one bit each); the default slot's camera sees its controls.
        private const int DefaultBackground = 8, DefaultControls = 9;
        /// <summary>
        /// The current and next slots use the layer pairs above the default one. Layers turns each
        /// pair into single-bit masks.
        /// </summary>
        private const int CurrentBackground = 10, CurrentControls = 11;
        private const int NextBackground = 12, NextControls = 13;

        /// <summary>
        /// Starts from an empty engine and builds the scene inactive, sets every field, then
        /// activates it, so Awake sees a complete scene as after a scene load.
        /// </summary>
        public static PlayerScene Build(bool useSamples)
        {
            // Runs before any object is created, so the new scene does not share the engine with
            // objects from an earlier Build.
            EngineLoop.Reset();
            // RepoFile throws FileNotFoundException if the table is not found above the program's
            // folders, so Build fails before any object exists.
            Polyglot.Localization.documentPath = RepoFile("Localization/Localization.tsv");

            PlayerScene scene = new PlayerScene();
            scene.root = new GameObject("Scene");
            scene.root.SetActive(false);
            Transform prefabs = new GameObject("Prefabs").transform;
            // This object is never parented to the root, so it stays inactive after the root is
            // activated. The templates under it stay dormant, and the factories and lists only
            // read them as prefabs.
            prefabs.gameObject.SetActive(false);

            new GameObject("EventSystem").AddComponent<EventSystem>().transform.SetParent(scene.root.transform);

            GameObject touch = Child("LeanTouch", scene.root.transform, false);
            touch.AddComponent<LeanTouch>();
            // The same LeanSelect is later handed to the StoryPlayer as its only entry in
            // leanSelects.
            LeanSelect select = touch.AddComponent<LeanSelect>();

            GameObject analytics = Child("Analytics", scene.root.transform, false);
            scene.analytics = analytics.AddComponent<Analytics>();
            // The console logger sits on the same object as Analytics and is set as its
            // analyticsLogger.
            Set(scene.analytics, "analyticsLogger", analytics.AddComponent<ConsoleAnalyticsLogger>());
            analytics.AddComponent<AnalyticsAppender>();

            scene.samples = Child("Samples", scene.root.transform, false).AddComponent<Samples>();

            scene.canvas = Child("Canvas", scene.root.transform, true).GetComponent<RectTransform>();
            scene.canvas.gameObject.AddComponent<Canvas>();
            // The canvas rect is as large as the screen in pixels, so Node children stretched over
            // it also cover the whole screen.
            scene.canvas.sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);

            // The story view is added to the canvas first, before the screens and the debug panel,
            // so it comes first among the canvas's children. This call also fills scene.sceneA and
            // scene.sceneB.
            BuildStoryView(scene, prefabs);
            scene.screens = BuildScreens(scene, prefabs);

            // Holds only the "DEVELOPMENT BUILD" label. ScreenPrinter reports it while it is
            // active in the hierarchy.
            scene.debugPanel = Node("DebugPanel", scene.canvas);
            Label("DebugText", scene.debugPanel.transform, "DEVELOPMENT BUILD");

            // Built after the screens. The story-screen buttons that call StoryPlayer.Instance
            // look it up only when clicked, not while being built.
            scene.storyPlayer = Child("StoryPlayer", scene.root.transform, false).AddComponent<StoryPlayer>();
            Set(scene.storyPlayer, "useSamples", useSamples);
            // leanSelects is a public field, so it is assigned directly rather than through Set.
            scene.storyPlayer.leanSelects = new[] { select };
            Set(scene.storyPlayer, "debugPanel", scene.debugPanel);

            scene.controlFactory = BuildControlFactory(scene.root.transform, prefabs);

            scene.root.SetActive(true);
            return scene;
        }

        #region Screens

        /// <summary>
        /// Creates the five screens as stretched canvas children and hands each one to the
        /// ScreenManager. It then fills their contents and returns the manager.
        /// </summary>
        private static ScreenManager BuildScreens(PlayerScene scene, Transform prefabs)
        {
            Transform canvas = scene.canvas;
            // Built with Child rather than Node, so the manager's rect is not stretched over the
            // canvas.
            ScreenManager manager = Child("ScreenManager", canvas, true).AddComponent<ScreenManager>();
            StartScreen start = Node("StartScreen", canvas).AddComponent<StartScreen>();
            StoryScreen story = Node("StoryScreen", canvas).AddComponent<StoryScreen>();
            SettingsScreen settings = Node("SettingsScreen", canvas).AddComponent<SettingsScreen>();
            LanguageScreen language = Node("LanguageScreen", canvas).AddComponent<LanguageScreen>();
            AboutScreen about = Node("AboutScreen", canvas).AddComponent<AboutScreen>();
            Set(manager, "m_startScreen", start);
            Set(manager, "m_storyScreen", story);
            Set(manager, "m_settingsScreen", settings);
            Set(manager, "m_languageScreen", language);
            Set(manager, "m_aboutScreen", about);
            // The version label is a child of the manager, named "Version". ScreenPrinter finds it
            // by that name.
            Set(manager, "version", Label("Version", manager.transform, string.Empty));

            BuildStartScreen(start, prefabs);
            BuildStoryScreen(story, prefabs);
            BuildSettingsScreen(settings);

            // A template under the inactive prefabs object. It has no click listener, and the
            // language screen gets it as textButtonPrefab.
            TextButton languageButton = ButtonNode("LanguageButton", prefabs, null).gameObject.AddComponent<TextButton>();
            // LabelOf finds the "Label" child that ButtonNode created, so the TextButton shows the
            // button's own text.
            Set(languageButton, "m_text", LabelOf(languageButton.transform));
            Set(language, "textButtonPrefab", languageButton);
            // The empty "Languages" node is given to the language screen as list.
            Set(language, "list", Node("Languages", language.transform));
            ButtonNode("Back", language.transform, language.Close);

            Label("AboutText", about.transform, "WelviDor story player");
            ButtonNode("Back", about.transform, about.Close);
            return manager;
        }

        private static void BuildStartScreen(StartScreen start, Transform prefabs)
        {
            Set(start, "loadingTextKey", "LOADING");
            Set(start, "storyListKey", "STORY_LIST");
            Set(start, "cannotConnectServerKey", "CANNOT_CONNECT");
            Set(start, "noStoryFoundKey", "NO_STORY");

            ButtonNode("Settings", start.transform, start.OpenSettingScreen);
            ButtonNode("About", start.transform, start.OpenAboutScreen);
            // The start screen's volume button reports slider moves to OnVolumeChanged and
            // refreshes the slider through RefreshVolumeSlider when the slider is shown.
            Set(start, "volumeSlider", VolumeToggle(start.transform, start.OnVolumeChanged, start.RefreshVolumeSlider));

            Panel listPanel = Node("StoryListPanel", start.transform).AddComponent<Panel>();
            Set(start, "storyListPanel", listPanel);
            GameObject content = Node("Stories", listPanel.transform);
            RectTransform indicator = Node("RefreshIndicator", listPanel.transform).GetComponent<RectTransform>();
            // The scroll view moves the "Stories" node. The same node is PullToRefresh's
            // constraint and StoryList's m_list, so pulling, scrolling and the listed items all
            // act on one node.
            listPanel.gameObject.AddComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
            PullToRefresh pull = listPanel.gameObject.AddComponent<PullToRefresh>();
            Set(pull, "target", indicator);
            Set(pull, "constraint", content.GetComponent<RectTransform>());
            Set(pull, "from", 0f);
            // The indicator's pull range runs from 0 to -100.
            Set(pull, "to", -100f);
            Set(pull, "progressImage", indicator.gameObject.AddComponent<Image>());
            // onRefresh is read back from the component, and a listener is added to it rather than
            // the event being replaced. A completed pull then calls ForceReloadStories.
            SceneFields.Get<UnityEvent>(pull, "onRefresh").AddListener(start.ForceReloadStories);

            StoryList list = listPanel.gameObject.AddComponent<StoryList>();
            // The list-item template is a button under the prefabs object with no click listener.
            // Its text is the ButtonNode label, and its thumbnail is a RawImage child.
            Button itemButton = ButtonNode("StoryListItem", prefabs, null);
            StoryListItem item = itemButton.gameObject.AddComponent<StoryListItem>();
            Set(item, "m_text", LabelOf(itemButton.transform));
            Set(item, "m_thumbnail", Node("Thumbnail", itemButton.transform).AddComponent<RawImage>());
            Set(list, "m_itemPrefab", item);
            Set(list, "m_list", content);
            Set(start, "m_storyList", list);

            GameObject info = Node("InfoPanel", start.transform);
            // InfoPanel and LocalizedInfoPanel share one object. Only InfoPanel gets the text
            // label, and the start screen gets both components.
            InfoPanel infoPanel = info.AddComponent<InfoPanel>();
            Set(infoPanel, "m_text", Label("InfoText", info.transform, string.Empty));
            Set(start, "infoPanel", infoPanel);
            Set(start, "localizedInfoPanel", info.AddComponent<LocalizedInfoPanel>());
        }

        private static void BuildStoryScreen(StoryScreen story, Transform prefabs)
        {
            // HUD holds two panels: Menu for the buttons and Scenes for scene navigation.
            Panel hud = Node("HUD", story.transform).AddComponent<Panel>();
            Panel menu = Node("Menu", hud.transform).AddComponent<Panel>();
            Panel scenes = Node("Scenes", hud.transform).AddComponent<Panel>();
            Set(story, "hud", hud);
            Set(story, "menuPanel", menu);
            Set(story, "scenesPanel", scenes);

            ButtonNode("Back", menu.transform, story.Close);
            ButtonNode("Language", menu.transform, story.OpenLanguageScreen);
            ButtonNode("Settings", menu.transform, story.OpenSettingScreen);
            // The lambdas read StoryPlayer.Instance at click time. When these buttons are built,
            // Build has not yet created the StoryPlayer.
            ButtonNode("ResetCamera", menu.transform, () => StoryPlayer.Instance.ResetCamera(true));
            ButtonNode("Focus", menu.transform, () => StoryPlayer.Instance.ForceFocusOnControls());
            Button deselect = ButtonNode("Deselect", menu.transform, story.DeselectControl);
            // The deselect button starts inactive, and the story screen receives it as
            // deselectButton. While it stays inactive, ScreenPrinter skips it.
            deselect.gameObject.SetActive(false);
            Set(story, "deselectButton", deselect);
            Set(story, "volumeSlider", VolumeToggle(menu.transform, story.OnVolumeChanged, story.RefreshVolumeSlider));

            Set(story, "previousSceneButton", ButtonNode("Previous", scenes.transform, story.PreviousScene));
            Set(story, "nextSceneButton", ButtonNode("Next", scenes.transform, story.NextScene));

            // The visible dots are laid out under "Items" with 10 units between them.
            // "HiddenItems" is a second root, passed to the carousel as hiddenRoot.
            CarouselLayout carousel = Node("Carousel", scenes.transform).AddComponent<CarouselLayout>();
            GameObject items = Node("Items", carousel.transform);
            Set(carousel, "root", items.GetComponent<RectTransform>());
            Set(carousel, "hiddenRoot", Node("HiddenItems", carousel.transform).GetComponent<RectTransform>());
            HorizontalLayoutGroup layout = items.AddComponent<HorizontalLayoutGroup>();
            layout.spacing = 10f;
            Set(carousel, "layout", layout);
            // Each dot is a copy of this 40 by 40 template under the prefabs object. Its Image is
            // the GraphicItem's foreground.
            GameObject dot = Child("SceneDot", prefabs, true);
            dot.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 40f);
            GraphicItem item = dot.AddComponent<GraphicItem>();
            Set(item, "foreground", dot.AddComponent<Image>());
            Set(carousel, "graphicItemPrefab", item);
            Set(story, "carousel", carousel);
        }

        private static void BuildSettingsScreen(SettingsScreen settings)
        {
            // Each entry is a private field name of SettingsScreen and also gives the node name.
            // For example, "cameraZoom" becomes a node "CameraZoom" whose label reads
            // "CameraZoom", and its Toggle is set into the field cameraZoom.
            foreach (string name in new[] { "cameraZoom", "cameraPan", "cameraOrbitHorizontal", "cameraOrbitVertical" })
            {
                GameObject toggle = Node(char.ToUpperInvariant(name[0]) + name.Substring(1), settings.transform);
                Label("Label", toggle.transform, toggle.name);
                Set(settings, name, toggle.AddComponent<Toggle>());
            }
            GameObject dropdown = Node("AppLanguage", settings.transform);
            // TMP_Dropdown is added with no options.
            Set(settings, "languageDropdown", dropdown.AddComponent<TMP_Dropdown>());
            ButtonNode("Back", settings.transform, settings.Close);
        }

        /// <summary>
        /// A volume button: selecting it shows its slider (onShow refreshes the value), moving the
        /// slider reports the volume.
        /// </summary>
        private static VolumeSliderToggle VolumeToggle(Transform parent, UnityAction<float> onChanged, UnityAction onShow)
        {
            // Built with no click listener; the VolumeSliderToggle on the same object is what
            // reacts to it.
            Button button = ButtonNode("Volume", parent, null);
            VolumeSliderToggle toggle = button.gameObject.AddComponent<VolumeSliderToggle>();
            Panel sliderPanel = Node("VolumePanel", button.transform).AddComponent<Panel>();
            // The slider panel starts invisible, not clickable and not blocking raycasts.
            // ScreenPrinter uses the same CanvasGroup alpha test to tell whether the slider is
            // shown.
            Hidden(sliderPanel.gameObject);
            Slider slider = Node("VolumeSlider", sliderPanel.transform).AddComponent<Slider>();
            // Set before the listener is added, so this starting volume of 1 does not reach
            // onChanged.
            slider.value = 1f;
            slider.onValueChanged.AddListener(onChanged);
            Set(toggle, "slider", slider);
            Set(toggle, "sliderPanel", sliderPanel);
            Set(toggle, "image", button.gameObject.AddComponent<RawImage>());
            Set(toggle, "hideSize", new Vector2(60f, 60f));
            // Both sizes are 60 wide; showing the slider makes the button 200 units taller, from
            // 60 to 260.
            Set(toggle, "showSize", new Vector2(60f, 260f));
            SceneFields.Get<UnityEvent>(toggle, "onShow").AddListener(onShow);
            return toggle;
        }

        #endregion

        #region Story view

        /// <summary>
        /// The two scene slots transitions draw into, and the factory of their textures.
        /// </summary>
        private static void BuildStoryView(PlayerScene scene, Transform prefabs)
        {
            GameObject view = Node("StoryView", scene.canvas);
            StoryUIController controller = view.AddComponent<StoryUIController>();
            Set(controller, "canvas", scene.canvas);
            // Each slot is returned and also stored on the PlayerScene in the same statement.
            Set(controller, "sceneA", scene.sceneA = SceneSlot("SceneA", view.transform));
            Set(controller, "sceneB", scene.sceneB = SceneSlot("SceneB", view.transform));

            SceneUIFactory factory = view.AddComponent<SceneUIFactory>();
            Set(factory, "textureMaterial", new Material("UI/SceneTexture", "_MainTex"));
            // Default slot: culling mask 1 << 9 = 512 and background mask 1 << 8 = 256. Current
            // slot: 2048 and 1024. Next slot: 8192 and 4096.
            Set(factory, "m_defaultLayers", Layers(DefaultControls, DefaultBackground));
            Set(factory, "m_currentSceneLayers", Layers(CurrentControls, CurrentBackground));
            Set(factory, "m_nextSceneLayers", Layers(NextControls, NextBackground));
        }

        /// <summary>
        /// A slot is a stretched node whose Image the SceneUI gets as image.
        /// </summary>
        private static SceneUI SceneSlot(string name, Transform parent)
        {
            GameObject slot = Node(name, parent);
            SceneUI sceneUI = slot.AddComponent<SceneUI>();
            Set(sceneUI, "image", slot.AddComponent<Image>());
            return sceneUI;
        }

        private static SceneLayers Layers(int controls, int background)
        {
            // The culling mask holds only the controls bit, so a camera using it leaves out the
            // background layer. For controls 9 and background 8, cullingMask and controls are both
            // 512, and background is 256.
            return new SceneLayers
            {
                cullingMask = new LayerMask { value = 1 << controls },
                background = new LayerMask { value = 1 << background },
                controls = new LayerMask { value = 1 << controls },
            };
        }

        #endregion

        #region Control prefabs

        private static ControlFactory BuildControlFactory(Transform parent, Transform prefabs)
        {
            // The factory and its "Stories" root sit directly under the scene root. Every template
            // it gets is built under the inactive prefabs object.
            ControlFactory factory = Child("ControlFactory", parent, false).AddComponent<ControlFactory>();
            Set(factory, "root", Child("Stories", parent, false));
            Set(factory, "scenePrefab", ScenePrefab(prefabs));
            Set(factory, "audioPrefab", AudioPrefab(prefabs));
            Set(factory, "imagePrefab", ImagePrefab("Image", prefabs));
            Set(factory, "textPrefab", TextPrefab(prefabs));
            Set(factory, "textInputPrefab", TextInputPrefab(prefabs));
            Set(factory, "modelPrefab", ModelPrefab(prefabs));
            Set(factory, "particlePrefab", ParticlePrefab(prefabs));
            Set(factory, "flipCardPrefab", FlipCardPrefab(prefabs));
            return factory;
        }

        /// <summary>
        /// A scene: a background image seen by its own camera, the main camera rig (pan pivot,
        /// orbit pivot, orthographic lens 10 units back), the roots controls go under and the
        /// gestures that act on the selected control.
        /// </summary>
        private static GameObject ScenePrefab(Transform prefabs)
        {
            // Built without a RectTransform. Only the canvases inside it are UI nodes.
            GameObject scene = Child("Scene", prefabs, false);
            SceneObject sceneObject = scene.AddComponent<SceneObject>();
            scene.AddComponent<SceneControl>();

            Transform background = Child("Background", scene.transform, false).transform;
            GameObject backgroundCanvas = Child("BackgroundCanvas", background, true);
            backgroundCanvas.AddComponent<Canvas>();
            backgroundCanvas.transform.localPosition = new Vector3(0f, 0f, 10f);
            // The background canvas sits 10 units in front of the background camera. Its rect is
            // screen-sized and is scaled by 10 / screen height. With a height of 1080, 1080 pixels
            // × 0.00926 ≈ 10 units, the full view height of an orthographic size of 5.
            backgroundCanvas.transform.localScale = Vector3.one * (10f / UnityEngine.Screen.height);
            backgroundCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
            Set(sceneObject, "m_backgroundRoot", background);
            Set(sceneObject, "m_backgroundImage", ImagePrefab("BackgroundImage", backgroundCanvas.transform).GetComponent<ImageObject>());
            Camera backgroundCamera = Child("BackgroundCamera", background, false).AddComponent<Camera>();
            backgroundCamera.orthographic = true;
            backgroundCamera.orthographicSize = 5f;
            // Both cameras use the same orthographic size of 5, so the background and the controls
            // are framed alike.
            Set(sceneObject, "m_backgroundCamera", backgroundCamera);

            // Each gesture sits on the level it moves: panning on the rig, orbiting on the orbit
            // pivot, zooming on the lens and tapping on the rig.
            GameObject rig = Child("Camera", scene.transform, false);
            CameraObject cameraObject = rig.AddComponent<CameraObject>();
            Set(sceneObject, "m_camera", cameraObject);
            GameObject orbit = Child("Orbit", rig.transform, false);
            GameObject lens = Child("Lens", orbit.transform, false);
            // Moving the lens to z -10 puts the camera 10 units behind the orbit pivot.
            lens.transform.localPosition = new Vector3(0f, 0f, -10f);
            Camera camera = lens.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5f;
            Set(cameraObject, "m_camera", camera);
            Set(cameraObject, "m_panGesture", rig.AddComponent<LeanWorldTranslateSmooth>());
            Set(cameraObject, "m_orbitGesture", orbit.AddComponent<LeanOrbitSmooth>());
            Set(cameraObject, "m_zoomGesture", lens.AddComponent<LeanCameraZoomSmooth>());
            Set(cameraObject, "m_tapGesture", rig.AddComponent<LeanMultiFingerTap>());

            // The screen-space canvas sits on the pivot plane, sized so one unit of its rect is one
            // screen pixel of the lens.
            GameObject canvas2D = Child("Canvas2D", lens.transform, true);
            canvas2D.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            canvas2D.AddComponent<GraphicRaycaster>();
            // The lens is at z -10 under the orbit, so z +10 from it is back on the orbit pivot's
            // plane. The same 10 / screen height scale as the background makes the screen-sized
            // rect 10 units tall.
            canvas2D.transform.localPosition = new Vector3(0f, 0f, 10f);
            canvas2D.transform.localScale = Vector3.one * (10f / UnityEngine.Screen.height);
            canvas2D.GetComponent<RectTransform>().sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
            // Passing this canvas makes Roots reuse it as the screen root instead of creating one.
            Set(sceneObject, "m_roots", Roots(scene.transform, canvas2D.GetComponent<RectTransform>()));

            Gesture[] gestures =
            {
                scene.AddComponent<GestureMove>(), scene.AddComponent<GestureRotate>(),
                scene.AddComponent<GestureScale>(), scene.AddComponent<GestureTap>(),
            };
            // Scene-wide gestures are all on the scene object and handed to SceneObject as one
            // array, in this order: move, rotate, scale, tap.
            Set(sceneObject, "m_gestures", gestures);
            return scene;
        }

        /// <summary>
        /// The roots controls are put under: a screen canvas, a world canvas and a 3D root.
        /// </summary>
        private static ObjectRoots Roots(Transform parent, RectTransform canvas2D)
        {
            // A null canvas asks for a new screen canvas with the default render mode. Flip card
            // sides pass null, and the scene prefab passes its camera canvas.
            if (canvas2D == null)
            {
                GameObject screen = Child("Canvas2D", parent, true);
                screen.AddComponent<Canvas>();
                screen.AddComponent<GraphicRaycaster>();
                canvas2D = screen.GetComponent<RectTransform>();
            }
            GameObject world = Child("Canvas3D", parent, true);
            world.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            world.AddComponent<GraphicRaycaster>();
            // The world canvas starts with a zero-size rect.
            world.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return new ObjectRoots
            {
                canvas2D = canvas2D,
                canvas3D = world.GetComponent<RectTransform>(),
                object3D = Child("Objects3D", parent, false).transform,
            };
        }

        private static GameObject ImagePrefab(string name, Transform parent)
        {
            // Used both for the factory's image template and for the scene background's image. The
            // name tells the two apart.
            GameObject image = Child(name, parent, true);
            ImageObject imageObject = image.AddComponent<ImageObject>();
            Set(imageObject, "m_rectTransform", image.GetComponent<RectTransform>());
            Set(imageObject, "m_image", image.AddComponent<Image>());
            Set(imageObject, "m_gradient", image.AddComponent<UnityEngine.UI.Extensions.Gradient>());
            Set(imageObject, "m_ratioFitter", image.AddComponent<AspectRatioFitter>());
            Set(imageObject, "canvasGroup", image.AddComponent<CanvasGroup>());
            return image;
        }

        private static GameObject TextPrefab(Transform prefabs)
        {
            GameObject text = Child("Text", prefabs, true);
            TextObject textObject = text.AddComponent<TextObject>();
            Set(textObject, "m_rectTransform", text.GetComponent<RectTransform>());
            Set(textObject, "m_text", text.AddComponent<TextMeshProUGUI>());
            Set(textObject, "canvasGroup", text.AddComponent<CanvasGroup>());
            return text;
        }

        private static GameObject TextInputPrefab(Transform prefabs)
        {
            GameObject input = Child("TextInput", prefabs, true);
            TextInputObject inputObject = input.AddComponent<TextInputObject>();
            // The text and placeholder labels exist before the input field is added, so the field
            // and the TextInputObject can point at the same two labels.
            TextMeshProUGUI text = Label("Text", input.transform, string.Empty);
            TextMeshProUGUI placeholder = Label("Placeholder", input.transform, string.Empty);
            TMP_InputField field = input.AddComponent<TMP_InputField>();
            Set(field, "m_TextComponent", text);
            Set(field, "m_Placeholder", placeholder);
            Set(inputObject, "m_rectTransform", input.GetComponent<RectTransform>());
            Set(inputObject, "m_text", text);
            Set(inputObject, "m_placeholderText", placeholder);
            Set(inputObject, "m_background", input.AddComponent<Image>());
            Set(inputObject, "m_inputField", field);
            Set(inputObject, "canvasGroup", input.AddComponent<CanvasGroup>());
            return input;
        }

        private static GameObject AudioPrefab(Transform prefabs)
        {
            GameObject audio = Child("Audio", prefabs, false);
            AudioObject audioObject = audio.AddComponent<AudioObject>();
            Set(audioObject, "m_audioSource", audio.AddComponent<AudioSource>());
            // The icon is a plain child object with no RectTransform.
            Set(audioObject, "icon", Child("Icon", audio.transform, false));
            return audio;
        }

        /// <summary>
        /// The stand-in model when a story's bundle has none: a unit cube with the clips the
        /// sample stories animate.
        /// </summary>
        private static GameObject ModelPrefab(Transform prefabs)
        {
            GameObject model = Child("Model", prefabs, false);
            GameObject mesh = Child("Mesh", model.transform, false);
            // A unit cube with a box collider.
            mesh.AddComponent<MeshFilter>().sharedMesh = Mesh.CreateCube(Vector3.one);
            mesh.AddComponent<MeshRenderer>();
            mesh.AddComponent<BoxCollider>();
            Animation animation = model.AddComponent<Animation>();
            // Each clip is added under its own name.
            foreach (string clip in new[] { "Idled", "Idle", "Run", "run", "Eating", "idleSmell", "Walk" })
                animation.AddClip(new AnimationClip(clip, 1f), clip);
            return model;
        }

        private static GameObject ParticlePrefab(Transform prefabs)
        {
            GameObject particle = Child("Particle", prefabs, false);
            particle.AddComponent<ParticleSystem>();
            return particle;
        }

        /// <summary>
        /// A card turning about its Y axis: front side facing the camera, back side turned away,
        /// each with the roots its controls go under.
        /// </summary>
        private static GameObject FlipCardPrefab(Transform prefabs)
        {
            GameObject card = Child("FlipCard", prefabs, false);
            FlipCardObject cardObject = card.AddComponent<FlipCardObject>();
            // The collider is 0.1 deep, so its faces are 0.05 from the card's centre.
            card.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 0.1f);
            GameObject root = Child("Root", card.transform, false);
            Set(cardObject, "root", root.transform);
            foreach (string side in new[] { "front", "back" })
            {
                // "front" gives the node "Front", the fields m_frontSide, m_frontContent and
                // m_frontRoots, and a child "FrontContent". "back" gives the same set with Back
                // and back.
                string title = char.ToUpperInvariant(side[0]) + side.Substring(1);
                GameObject face = Child(title, root.transform, false);
                if (side == "back")
                    face.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                Set(cardObject, $"m_{side}Side", face.AddComponent<SpriteRenderer>());
                GameObject content = Child(title + "Content", face.transform, false);
                // -0.06 is just past the collider's 0.05 half depth, on the face's own front side.
                // Because the content is a child of the face, the back's content is also turned
                // round.
                content.transform.localPosition = new Vector3(0f, 0f, -0.06f);
                Set(cardObject, $"m_{side}Content", content.transform);
                Set(cardObject, $"m_{side}Roots", Roots(content.transform, null));
            }
            return card;
        }

        #endregion

        #region Building helpers

        private static T Set<T>(T target, string field, object value)
        {
            // Forwards to SceneFields.Set with the field named as a string. The builders ignore
            // the returned value.
            return SceneFields.Set(target, field, value);
        }

        private static GameObject Child(string name, Transform parent, bool rect)
        {
            GameObject child = new GameObject(name);
            // The RectTransform is added before parenting. Callers that read
            // GetComponent<RectTransform>() only do so on children built with rect set to true.
            if (rect)
                child.AddComponent<RectTransform>();
            // With false, the new child keeps its local position, rotation and scale instead of
            // being adjusted to keep a world pose.
            child.transform.SetParent(parent, false);
            return child;
        }

        /// <summary>
        /// A UI node stretched over its parent.
        /// </summary>
        private static GameObject Node(string name, Transform parent)
        {
            GameObject node = Child(name, parent, true);
            RectTransform rect = node.GetComponent<RectTransform>();
            // Anchors at 0,0 and 1,1 with a zero size delta make the rect exactly cover its
            // parent's rect.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return node;
        }

        private static TextMeshProUGUI Label(string name, Transform parent, string text)
        {
            // Every label is a stretched node, so its text area is the whole of its parent.
            TextMeshProUGUI label = Node(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        private static TextMeshProUGUI LabelOf(Transform button)
        {
            // Only works for buttons made by ButtonNode, which name their text child "Label".
            return button.children.Find(c => c.name == "Label").GetComponent<TextMeshProUGUI>();
        }

        /// <summary>
        /// A panel the scene shows only on demand: its CanvasGroup starts invisible.
        /// </summary>
        private static void Hidden(GameObject panel)
        {
            // Reads an existing CanvasGroup on the panel and makes it invisible, not interactable
            // and not blocking raycasts.
            CanvasGroup group = panel.GetComponent<CanvasGroup>();
            group.alpha = 0f;
            group.interactable = false;
            group.blocksRaycasts = false;
        }

        private static Button ButtonNode(string name, Transform parent, UnityAction onClick)
        {
            // Each button is a stretched node with an Image, a Button and a "Label" text. The text
            // is the node's own name.
            GameObject node = Node(name, parent);
            node.AddComponent<Image>();
            Button button = node.AddComponent<Button>();
            Label("Label", node.transform, name);
            // With null, no listener is added; the prefab templates and the volume button are
            // built this way.
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// A file of the repository, found from where the program runs.
        /// </summary>
        public static string RepoFile(string relative)
        {
            // Searches upward from the program's base directory first, then from the current
            // directory. The first existing match wins.
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                // Each pass joins the relative path to the directory, then moves to its parent
                // until past the filesystem root.
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, relative);
                    if (File.Exists(path))
                        return path;
                }
            }
            // The exception message is the relative path that was searched for.
            throw new FileNotFoundException(relative);
        }

        #endregion
    }
}
