/*
 * Loads a story, builds its scenes and objects, and plays the story scene by scene as a single
 * instance that the UI screens call. OpenStory keeps the caller's callbacks and starts an
 * asynchronous chain. The chain loads the story properties, downloads and loads the assets, and
 * registers them with ControlFactory. It then creates the story and each hidden scene, and builds
 * each scene's objects in per-frame coroutines; the open callback fires once scenesInLoading is
 * empty. StartStory comes after that. Each scene change runs through a StoryUIController
 * transition whose completion swaps the running scene, logs analytics and updates the cameras and
 * HUD, and StopStory tears everything down at any point of the chain.
 */
using WelviDor.BackEnd;
using WelviDor.ControlSystem;
using WelviDor.Data.Asset;
using WelviDor.Data.Backend;
using WelviDor.Data.Properties;
using static WelviDor.Object.Checkerboard;
using WelviDor.Services;
using WelviDor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Lean.Touch;

namespace WelviDor
{
    public class StoryPlayer : Singleton<StoryPlayer>
    {
        /// <summary>
        /// When set, both the story list and story loading come from Samples instead of Backend.
        /// </summary>
        [SerializeField]
        private bool useSamples = false;
        /// <summary>
        /// Touch selectors whose Camera follows the current scene's main camera; StopStory clears
        /// them.
        /// </summary>
        [SerializeField]
        public LeanSelect[] leanSelects;

        [Header("DEVELOPMENT BUILD")]
        [SerializeField]
        private GameObject debugPanel;

        /// <summary>
        /// Set by StartStory and cleared by StopStory; scene navigation, language change and focus
        /// calls do nothing while it is false.
        /// </summary>
        private bool started = false;
        /// <summary>
        /// Properties of the story being opened; after each asynchronous asset step, a null value
        /// shows that StopStory closed the story in the meantime.
        /// </summary>
        private StoryProperties storyProps;
        /// <summary>
        /// Ids of scenes whose objects are still being built; OnCreatedStory waits for this list to
        /// empty.
        /// </summary>
        private readonly List<Guid> scenesInLoading = new List<Guid>();
        /// <summary>
        /// Target of the pending CustomScene transition, read when that transition completes; a
        /// later CustomScene call overwrites it.
        /// </summary>
        private Guid customSceneId = Guid.Empty;
        /// <summary>
        /// Null when no story is loaded; most public members check it and then do nothing or return
        /// a default.
        /// </summary>
        private StoryControl storyControl;
        /// <summary>
        /// Callbacks from OpenStory, kept until the story opens, fails or stops.
        /// </summary>
        private Action onOpenStory;
        private Action onError;

        /// <summary>
        /// Falls back to 0 when no story is loaded, which makes StoryScreen.Refresh hide both
        /// navigation buttons.
        /// </summary>
        public int sceneCount
        {
            get
            {
                if (storyControl)
                    return storyControl.count;

                return 0;
            }
        }

        /// <summary>
        /// Falls back to -1 when no story is loaded.
        /// </summary>
        public int currentSceneIndex
        {
            get
            {
                if (storyControl)
                    return storyControl.currentIndex;

                return -1;
            }
        }

        private void Start()
        {
            // Shows the debug panel only in development builds.
            debugPanel.SetActive(Debug.isDebugBuild);
        }

        /// <summary>
        /// force is passed only to Backend; the sample path ignores it and calls onComplete
        /// synchronously.
        /// </summary>
        public void GetStoryDataList(bool force, Action<List<StoryData>> onComplete, Action onError)
        {
            if (useSamples)
                onComplete?.Invoke(Samples.GetDataList());
            else
                Backend.Instance.GetAllStories(force, onComplete, onError);
        }

        public void OpenStory(StoryData data, Action onOpen, Action onError)
        {
            // Null data stops any current story and reports the error at once, through the passed
            // callback and not the stored one.
            if (data == null)
            {
                StopStory();
                onError?.Invoke();
                return;
            }

            // Kept in fields because OnLoadStory and OnCreatedStory invoke them later; a second
            // OpenStory call replaces them.
            onOpenStory = onOpen;
            this.onError = onError;

            // With samples, OnLoadStory runs synchronously; with Backend it runs when loading
            // ends, and Backend also receives the stored error callback.
            if (useSamples)
                OnLoadStory(Samples.GetStory(data.id));
            else
                Backend.Instance.LoadStory(data, OnLoadStory, this.onError);
        }

        public void StopStory()
        {
            // Touch selection stops using any camera from the closing story.
            foreach (var select in leanSelects)
            {
                select.Camera = null;
            }
            scenesInLoading.Clear();
            // Clearing storyProps makes an asset download or load that is still running end early
            // in OnDownloadedAllAssets or OnLoadedAllAssets.
            onOpenStory = null;
            onError = null;
            storyProps = null;
            started = false;

            // The story end is logged while storyControl still exists, and the navigation
            // delegates are cleared before it is destroyed.
            if (storyControl)
            {
                Analytics.Instance.LogStoryEnd(
                    storyControl.properties.id,
                    storyControl.properties.name);

                storyControl.Stop();
                storyControl.toNextScene = null;
                storyControl.toPreviousScene = null;
                storyControl.toCustomScene = null;
                storyControl.Destroy();
            }

            storyControl = null;
            // Assets are released after the story controls, and UnloadAllAssetBundles(true) also
            // unloads objects already loaded from the bundles.
            ControlFactory.Instance.ClearAssets();
            AssetBundle.UnloadAllAssetBundles(true);
        }

        /// <summary>
        /// This method and the sensitivity toggles below do nothing when there is no story or no
        /// current scene.
        /// </summary>
        public void ResetCamera(bool autoEnabled = true)
        {
            if (!storyControl || !storyControl.currentScene)
                return;

            storyControl.currentScene.ResetCamera(autoEnabled);
        }

        public void ToggleZoomSensitivity(bool value)
        {
            if (!storyControl || !storyControl.currentScene)
                return;

            storyControl.currentScene.cameraControl.camera.ToggleZoomSensitivity(value);
        }

        public void TogglePanSensitivity(bool value)
        {
            if (!storyControl || !storyControl.currentScene)
                return;

            storyControl.currentScene.cameraControl.camera.TogglePanSensitivity(value);
        }

        public void ToggleOrbitSensitivityX(bool value)
        {
            if (!storyControl || !storyControl.currentScene)
                return;

            storyControl.currentScene.cameraControl.camera.ToggleOrbitSensitivityX(value);
        }

        public void ToggleOrbitSensitivityY(bool value)
        {
            if (!storyControl || !storyControl.currentScene)
                return;

            storyControl.currentScene.cameraControl.camera.ToggleOrbitSensitivityY(value);
        }

        public void StartStory()
        {
            // A second call while the story runs is ignored.
            if (!storyControl || started)
                return;

            // With no scenes, navigation stays unwired and the HUD shows the menu without the
            // scenes panel; otherwise the HUD stays hidden until the first transition completes
            // and OnShowSceneCompleted shows it.
            if (storyControl.sceneCount <= 0)
            {
                storyControl.toNextScene = null;
                storyControl.toPreviousScene = null;
                storyControl.toCustomScene = null;

                ScreenManager.Instance.storyScreen.ShowHUD(null, true, false);
            }
            else
            {
                storyControl.toNextScene = NextScene;
                storyControl.toPreviousScene = PreviousScene;
                storyControl.toCustomScene = CustomScene;

                ScreenManager.Instance.storyScreen.HideHUD();
            }

            storyControl.Run();
            // started must be true before NextScene, which returns early otherwise; NextScene then
            // shows the first public scene.
            started = true;
            Analytics.Instance.LogStoryStart(
                storyControl.properties.id,
                storyControl.properties.name);
            NextScene();
        }

        public void NextScene()
        {
            if (!storyControl || !started)
                return;

            // Returns without a change when there is no next public scene.
            SceneControl next = storyControl.GetNextPublicScene();
            if (!next)
                return;

            // The completion handler is set before ShowScene, so the end of the transition calls
            // the matching step.
            StoryUIController.Instance.onShowCompleted = OnShowNextSceneCompleted;
            StoryUIController.Instance.ShowScene(next, storyControl.currentScene);
        }

        public void PreviousScene()
        {
            if (!storyControl || !started)
                return;

            SceneControl previous = storyControl.GetPreviousPublicScene();
            if (!previous)
                return;

            StoryUIController.Instance.onShowCompleted = OnShowPreviousSceneCompleted;
            StoryUIController.Instance.ShowScene(previous, storyControl.currentScene);
        }

        /// <summary>
        /// Jumps to the scene with this id; an id with no scene does nothing.
        /// </summary>
        public void CustomScene(Guid id)
        {
            if (!storyControl || !started)
                return;

            SceneControl custom = storyControl.GetScene(id);
            if (!custom)
                return;

            StoryUIController.Instance.onShowCompleted = OnShowCustomSceneCompleted;
            customSceneId = id;
            StoryUIController.Instance.ShowScene(custom, storyControl.currentScene);
        }

        public void FocusOnControls()
        {
            if (!storyControl || !started)
                return;

            storyControl.FocusOnControls(false);
        }

        public void ForceFocusOnControls()
        {
            if (!storyControl || !started)
                return;

            storyControl.FocusOnControls(true);
        }

        /// <summary>
        /// Null when no story is loaded; StartScreen passes this list to
        /// ScreenManager.PopulateLanguageScreen.
        /// </summary>
        public List<string> GetLanguages()
        {
            if (!storyControl)
                return null;

            return storyControl.storyProperties.languages;
        }

        public void ChangeLanguage(string language)
        {
            if (!storyControl || !started)
                return;

            storyControl.ChangeLanguage(language);
        }

        private void OnSceneStart()
        {
            if (!storyControl || !storyControl.currentScene)
                return;

            Analytics.Instance.LogSceneStart(
                storyControl.properties.id,
                storyControl.properties.name,
                storyControl.currentScene.properties.id,
                storyControl.currentScene.properties.name);
        }

        private void OnSceneEnd()
        {
            if (!storyControl || !storyControl.currentScene)
                return;

            Analytics.Instance.LogSceneEnd(
                storyControl.properties.id,
                storyControl.properties.name,
                storyControl.currentScene.properties.id,
                storyControl.currentScene.properties.name);
        }

        /// <summary>
        /// Order matters: the old scene is stopped and logged as ended while it is still
        /// currentScene, then the story moves on, and the new scene is started and logged before
        /// the cameras and HUD follow it.
        /// </summary>
        private void OnShowNextSceneCompleted()
        {
            if (!storyControl || !started)
                return;

            storyControl.StopCurrentScene();
            OnSceneEnd();
            storyControl.ShowNextScene();
            storyControl.StartCurrentScene();
            OnSceneStart();
            OnShowSceneCompleted();
        }

        /// <summary>
        /// Same order as OnShowNextSceneCompleted, moving to the previous scene.
        /// </summary>
        private void OnShowPreviousSceneCompleted()
        {
            if (!storyControl || !started)
                return;

            storyControl.StopCurrentScene();
            OnSceneEnd();
            storyControl.ShowPreviousScene();
            storyControl.StartCurrentScene();
            OnSceneStart();
            OnShowSceneCompleted();
        }

        /// <summary>
        /// Same order, moving to the scene that CustomScene stored in customSceneId.
        /// </summary>
        private void OnShowCustomSceneCompleted()
        {
            if (!storyControl || !started)
                return;

            storyControl.StopCurrentScene();
            OnSceneEnd();
            storyControl.ShowScene(customSceneId);
            storyControl.StartCurrentScene();
            OnSceneStart();
            OnShowSceneCompleted();
        }

        /// <summary>
        /// Each touch selector gets the new scene's main camera, or none without a current scene;
        /// the HUD then binds to the scene, and Refresh updates the previous and next buttons.
        /// </summary>
        private void OnShowSceneCompleted()
        {
            foreach (var select in leanSelects)
            {
                if (storyControl.currentScene)
                    select.Camera = storyControl.currentScene.mainCamera;
                else
                    select.Camera = null;
            }
            ScreenManager.Instance.storyScreen.ShowHUD(storyControl.currentScene, true, true);
            ScreenManager.Instance.storyScreen.Refresh();
        }

        /// <summary>
        /// A null result counts as a failed load: the stored error callback fires once and is
        /// cleared, then StopStory tears down the rest.
        /// </summary>
        private void OnLoadStory(StoryProperties story)
        {
            if (story == null)
            {
                onError?.Invoke();
                onError = null;
                StopStory();
                return;
            }

            storyProps = story;
            // The chain continues in OnDownloadedAllAssets.
            Backend.Instance.DownloadAllAssets(storyProps.assets, OnDownloadedAllAssets);
        }

        private void OnDownloadedAllAssets()
        {
            DevLogger.Log($"{GetType().Name}.{nameof(OnDownloadedAllAssets)}()");
            // StopStory may have closed the story while its assets were downloading.
            if (storyProps == null)
                return;
            Backend.Instance.LoadAllAssets(storyProps.assets, OnLoadedAllAssets);
        }

        private void OnLoadedAllAssets(AssetData[] assets)
        {
            DevLogger.Log($"{GetType().Name}.{nameof(OnLoadedAllAssets)}()");
            // Loading is asynchronous too, so the story may have been closed by now; in that case
            // no assets are registered and no controls are created.
            if (storyProps == null)
                return;
            ControlFactory.Instance.RegisterAssets(assets);
            CreateStory();
            // Waits for every scene build that CreateStory started, then reports the story as
            // open.
            MainThreadDispatcher.StartUpdateMicroCoroutine(OnCreatedStory());
        }

        private void CreateStory()
        {
            DevLogger.Log($"{GetType().Name}.{nameof(CreateStory)}()");
            // Set before any control is created, so every factory call below runs with it set.
            ControlFactory.Instance.inPlayer = true;

            // The story control receives a shallow copy of the loaded properties instead of
            // storyProps itself.
            StoryProperties story = new StoryProperties();
            story.ShallowCopy(storyProps);
            storyControl = ControlFactory.Instance.CreateStory(story);
            // These flags are set before CreateScenes adds any scene, so they hold for every scene
            // added.
            storyControl.hideCurrentOnAdd = false;
            storyControl.hideSceneOnAdd = true;
            storyControl.Reset();

            CreateScenes();
        }

        private void CreateScenes()
        {
            // A story without a scene list gets no scenes, so scenesInLoading stays empty and
            // OnCreatedStory reports the story open on its first step.
            if (storyProps.scenes == null)
                return;

            for (int s = 0; s < storyProps.scenes.Count; s++)
            {
                SceneProperties props = storyProps.scenes[s];
                SceneControl scene = ControlFactory.Instance.CreateScene(storyControl, props, hide: true);
                // The id is queued before the build coroutine starts, so OnCreatedStory cannot see
                // an empty list while a scene is still building.
                scenesInLoading.Add(scene.id);

                // Audio objects come first, then controls, and both are built from this one list.
                List<ObjectProperties> objects = new List<ObjectProperties>();
                if (props.audios != null) objects.AddRange(props.audios);
                if (props.controls != null) objects.AddRange(props.controls);

                // Each scene has its own coroutine, so scenes build side by side, one object per
                // scene per frame.
                MainThreadDispatcher.StartUpdateMicroCoroutine(CreateObjectControls(objects, scene));
            }
        }

        /// <summary>
        /// Builds one top-level object per frame. Flip card sides and board cards are built in the
        /// same frame as their parent. The scene is removed from scenesInLoading at the end, even
        /// when the list is null. The build ends early once StopStory closes the story.
        /// </summary>
        private IEnumerator CreateObjectControls<T>(List<T> controls, SceneControl scene) where T : ObjectProperties
        {
            if (controls != null)
            {
                for (int c = 0; c < controls.Count && storyControl; c++)
                {
                    ObjectControl control = ControlFactory.Instance.CreateObjectControl(scene, controls[c], storyProperties: storyControl.storyProperties);

                    switch (control)
                    {
                        case FlipCardControl flipCard:
                            {
                                FlipCardProperties props = controls[c] as FlipCardProperties;
                                // Three arguments select the void overload below, so the card's
                                // front and back objects are built at once in this frame and not
                                // in another coroutine.
                                CreateObjectControls(props.frontControls, flipCard, true);
                                CreateObjectControls(props.backControls, flipCard, false);
                                break;
                            }
                        case MatchingBoardControl board:
                            {
                                MatchingBoardProperties props = controls[c] as MatchingBoardProperties;
                                // Shuffle runs only after every card of the board has been
                                // created.
                                CreateFlipCards(props.controls, board, props);
                                board.Shuffle();
                                break;
                            }
                    }

                    yield return null;
                }
            }

            scenesInLoading.Remove(scene.id);
        }

        private void CreateObjectControls(List<ObjectProperties> controls, FlipCardControl flipCard, bool frontSide)
        {
            if (controls == null)
                return;

            for (int c = 0; c < controls.Count; c++)
            {
                ControlFactory.Instance.CreateObjectControl(flipCard, frontSide, true, controls[c], true, storyControl.storyProperties);
            }
        }

        /// <summary>
        /// Places card c at Location.ToLocation(c, properties.size) on the board, then builds both
        /// sides of that card.
        /// </summary>
        private void CreateFlipCards(List<FlipCardProperties> controls, MatchingBoardControl board, MatchingBoardProperties properties)
        {
            if (controls == null)
                return;

            for (int c = 0; c < controls.Count; c++)
            {
                Location location = Location.ToLocation(c, properties.size);
                FlipCardControl flipCard = ControlFactory.Instance.CreateFlipCard(board, location, controls[c], true);

                CreateObjectControls(controls[c].frontControls, flipCard, true);
                CreateObjectControls(controls[c].backControls, flipCard, false);
            }
        }

        /// <summary>
        /// Polls once per frame until every scene build finishes. It then applies the system
        /// language and reports the story open once. A story that StopStory closed meanwhile is not
        /// reported.
        /// </summary>
        private IEnumerator OnCreatedStory()
        {
            while (scenesInLoading.Count > 0)
            {
                yield return null;
            }
            if (!storyControl)
                yield break;
            DevLogger.Log($"{GetType().Name}.{nameof(OnCreatedStory)}()");
            storyControl.UseSystemLanguage();
            onOpenStory?.Invoke();
            onOpenStory = null;
        }
    }
}
