/*
 * Builds story, scene and object controls under one root GameObject, and keeps an id-keyed
 * registry of loaded assets from which those controls take textures, audio clips, fonts and
 * prefabs. Each public Create method instantiates a prefab through root.Add, then calls an
 * OnCreateObjectControl overload. That overload stops the control, optionally attaches it to a
 * scene, a flip-card side or a matching board, and runs the private ApplyProperties, which sets
 * language, properties and per-type asset content. Assets must be registered before controls are
 * created; content whose asset is missing is skipped without error. The inPlayer flag switches new
 * controls between editing (made interactable) and player mode (Clean is called).
 */
using System;
using System.Collections.Generic;
using WelviDor.BackEnd;
using WelviDor.Data.Asset;
using WelviDor.Data.Properties;
using static WelviDor.Object.Checkerboard;
using UnityEngine;

namespace WelviDor.ControlSystem
{
    /// <summary>
    /// Every creation path dereferences root and one of the serialized prefabs, so these must be
    /// assigned in the inspector before any Create call; assetDictionary and inPlayer are the state
    /// shared by all calls.
    /// </summary>
    public class ControlFactory : Singleton<ControlFactory>
    {
        #region Variables

        // Root
        [SerializeField] private GameObject root;
        // Prefabs
        [SerializeField] private GameObject scenePrefab;
        [SerializeField] private GameObject audioPrefab;
        [SerializeField] private GameObject imagePrefab;
        [SerializeField] private GameObject textPrefab;
        /// <summary>
        /// Used only as a fallback: GetAssetPrefab returns a bundle GameObject instead whenever the
        /// properties' asset resolves to one, and the same holds for particlePrefab.
        /// </summary>
        [SerializeField] private GameObject modelPrefab;
        [SerializeField] private GameObject particlePrefab;
        /// <summary>
        /// Besides instantiating flip cards, this prefab is the piece template for matching boards,
        /// whose piece size is read from its BoxCollider, so it must carry one.
        /// </summary>
        [SerializeField] private GameObject flipCardPrefab;
        [SerializeField] private GameObject textInputPrefab;
        // Font
        [SerializeField] private TMPro.TMP_FontAsset font;

        // Properties
        public bool inPlayer { get; set; }

        // Data Management
        private readonly Dictionary<Guid, AssetData> assetDictionary = new Dictionary<Guid, AssetData>();

        #endregion

        #region General Functions

        /// <summary>
        /// Only drops the registry's references; unlike RemoveAsset, it neither destroys the Unity
        /// objects of SingleAssets nor unloads bundles.
        /// </summary>
        public void ClearAssets()
        {
            assetDictionary.Clear();
        }

        #endregion

        #region Asset Management Functions

        /// <summary>
        /// Accepts only SingleAsset or BundleAsset instances. The first registration of an id wins;
        /// a later asset with the same id is ignored without error.
        /// </summary>
        public void RegisterAsset(AssetData data)
        {
            if (data == null || !(data is SingleAsset || data is BundleAsset) || assetDictionary.ContainsKey(data.id)) return;
            assetDictionary.Add(data.id, data);
        }

        /// <summary>
        /// Unlike RegisterAsset, this batch form has no type filter, so plain AssetData entries are
        /// stored too. Null entries are skipped, and for a duplicate id the earlier entry is kept.
        /// </summary>
        public void RegisterAssets(AssetData[] data)
        {
            if (data == null) return;
            for (var i = 0; i < data.Length; i++)
            {
                if (data[i] == null || assetDictionary.ContainsKey(data[i].id)) continue;
                assetDictionary.Add(data[i].id, data[i]);
            }
        }

        /// <summary>
        /// Returns null for unknown ids; callers cast with "as" and treat null as "no content".
        /// </summary>
        public AssetData GetAsset(Guid id)
        {
            if (!assetDictionary.ContainsKey(id)) return null;
            return assetDictionary[id];
        }

        /// <summary>
        /// Matches by runtime type T but adds a new AssetData built from each match, so the list
        /// holds base AssetData instances rather than the registered objects. Order follows
        /// dictionary enumeration.
        /// </summary>
        public List<AssetData> GetManyAssetData<T>() where T : AssetData
        {
            var result = new List<AssetData>();
            foreach (var kvPair in assetDictionary)
            {
                if (kvPair.Value is T data)
                {
                    result.Add(new AssetData(data));
                }
            }

            return result;
        }

        /// <summary>
        /// An unknown id makes GetAsset return null, which no type pattern matches, so nothing
        /// happens. The specific cases come before the AssetData case, so single and bundle assets
        /// release their Unity resources before their entry is removed.
        /// </summary>
        public void RemoveAsset(Guid id)
        {
            switch (GetAsset(id))
            {
                case SingleAsset single:
                    if (single.unityObject) Destroy(single.unityObject);
                    assetDictionary.Remove(id);
                    break;
                case BundleAsset bundle:
                    // Unload(true) is the stronger unload, which also releases objects already
                    // loaded from the bundle.
                    if (bundle.bundle) bundle.bundle.Unload(true);
                    assetDictionary.Remove(id);
                    break;
                // Catches registered entries of any other AssetData type, which only
                // RegisterAssets can add.
                case AssetData assetData:
                    assetDictionary.Remove(id);
                    break;
            }
        }

        public bool ContainsAsset(Guid id)
        {
            return assetDictionary.ContainsKey(id);
        }

        #endregion

        #region Control Functions

        // Name
        private string GetName(ControlProperties properties, string defaultName)
        {
            // With properties, the GameObject is named after their id; without, the fixed default
            // is used, for example "Scene" when CreateScene gets null.
            return properties == null ? defaultName : properties.id.ToString();
        }

        // Update
        public void ApplyProperties(Control control, ControlProperties properties)
        {
            // Public path for already existing controls. "!control" uses Unity's null check, so a
            // destroyed control is rejected as well. Content is applied before the properties are
            // stored, which is the reverse of the private overload used during creation.
            if (!control)
            {
                DevLogger.LogError($"{nameof(ControlFactory)}.{nameof(ApplyProperties)}() : control is null");
                return;
            }

            if (properties == null)
            {
                DevLogger.LogError($"{nameof(ControlFactory)}.{nameof(ApplyProperties)}() : properties is null");
                return;
            }

            DevLogger.Log(
                $"{nameof(ControlFactory)}.{nameof(ApplyProperties)}() : control.id={control.id}, properties.type={properties.GetType().Name}");
            // Null when the properties are not ObjectProperties; every per-type applier returns
            // early on null, so such controls get no asset content.
            var objectProperties = properties as ObjectProperties;
            switch (control)
            {
                // Scenes take the ControlProperties as they are, because their applier looks for
                // SceneProperties itself. Its bool result, which CreateScene uses for the
                // background fallback, is ignored here.
                case SceneControl scene:
                    ApplyAssetContent(scene, properties);
                    break;
                default:
                    ApplyAssetContent(control, objectProperties);
                    break;
            }

            control.properties = properties;
        }

        /// <summary>
        /// Dispatches on the runtime control type. Models, particles, flip cards and boards have no
        /// case and get no asset content here; models and particles get theirs through the prefab
        /// chosen in GetAssetPrefab.
        /// </summary>
        private void ApplyAssetContent(Control control, ObjectProperties objectProperties)
        {
            switch (control)
            {
                case AudioControl audio:
                    ApplyAssetContent(audio, objectProperties);
                    break;
                
                case TextInputControl textInput:
                    ApplyAssetContent(textInput, objectProperties);
                    break;
                case TextControl text:
                    ApplyAssetContent(text, objectProperties);
                    break;

                case ImageControl image:
                    ApplyAssetContent(image, objectProperties);
                    break;
            }
        }

        // Story

        // Create
        public StoryControl CreateStoryFromJson(string json)
        {
            // Always named "Story", since no properties exist yet to take an id from. If
            // deserialization throws, the error is logged and the story is still returned with the
            // properties it was created with.
            var storyControl = root.Add<StoryControl>("Story");

            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    var properties = Json.Deserialize<StoryProperties>(json);
                    storyControl.properties = properties;
                }
                catch (Exception e)
                {
                    DevLogger.LogError($"{nameof(ControlFactory)}.{nameof(CreateStoryFromJson)} : {e}");
                }
            }

            return storyControl;
        }

        public StoryControl CreateStory(ControlProperties properties = null)
        {
            // Properties are assigned only when given, so a call with none leaves the story with
            // whatever properties it was created with.
            var story = root.Add<StoryControl>(GetName(properties ,"Story"));
            if (properties != null)
            {
                story.properties = properties;
            }

            DevLogger.Log($"{nameof(ControlFactory)}.{nameof(CreateStory)}() : created id={story.id}");
            return story;
        }

        // Scene

        // Create
        public SceneControl CreateScene(StoryControl story, ControlProperties properties = null, bool hide = false, bool autoAddToStory = true)
        {
            // Steps run in a fixed order. The background camera is created first, so a background
            // texture can be added. Properties are then stored, or the scene gets an incremental
            // name. A color background is used when no texture was found, the default camera is
            // set, the scene is added to the story and, in player mode, cleaned. The story must be
            // non-null whenever autoAddToStory is true.
            var scene = root.Add<SceneControl>(scenePrefab, GetName(properties, "Scene"));
            scene.CreateBackgroundCamera();
            // Runs before the properties are assigned; its result decides whether the color
            // fallback below is needed.
            var sceneHasBackground = ApplyAssetContent(scene, properties);
            if (properties != null && properties is SceneProperties)
            {
                scene.properties = properties;
            }
            else
            {
                // Scenes without SceneProperties keep their default properties and get a
                // counter-based name in place of "Scene".
                scene.name = ControlCounter.GetIncrementalName(scene);
            }

            if (!sceneHasBackground)
            {
                // Example: SceneProperties whose background asset is unregistered or is not a
                // Texture2D make sceneHasBackground false, so the scene shows a reset color
                // instead.
                scene.SetBackgroundType(BackgroundType.Color);
                scene.backgroundControl.ResetColor();
            }

            scene.SetDefaultBackgroundCamera();

            if (autoAddToStory)
            {
                // The flag is set only for the duration of AddScene and is then reset to false,
                // not to its earlier value.
                story.hideSceneOnAdd = hide;
                story.AddScene(scene);
                story.hideSceneOnAdd = false;
            }

            if (inPlayer && scene)
            {
                scene.Clean();
            }

            DevLogger.Log($"{nameof(ControlFactory)}.{nameof(CreateScene)}() : created id={scene.id}");
            return scene;
        }

        /// <summary>
        /// Returns true only along one chain: SceneProperties, a background with an assetObject, a
        /// registered SingleAsset, a live Unity object and a Texture2D. Any missing link returns
        /// false without changing the scene.
        /// </summary>
        private bool ApplyAssetContent(SceneControl scene, ControlProperties properties)
        {
            if (properties == null || !(properties is SceneProperties p) || p.background?.assetObject == null) return false;
            var single = GetAsset(p.background.assetObject.assetId) as SingleAsset;
            if (single == null || !single.unityObject || !(single.unityObject is Texture2D texture)) return false;
            scene.backgroundControl.AddImage(texture);
            return true;
        }

        // Object

        // Create - Scene
        public ObjectControl CreateObjectControl(SceneControl scene, ObjectProperties properties,
            bool autoAddToScene = true, StoryProperties storyProperties = null)
        {
            // Dispatches by exact Type equality, so a controlType not listed, including a subclass
            // of a listed type, leaves newOne null and null is returned. Properties must be
            // non-null. Models and particles receive no story properties, so no default language
            // is applied to them.
            ObjectControl newOne = null;
            if (properties.controlType == typeof(ModelControl))
                newOne = CreateModel(scene, properties, autoAddToScene);
            else if (properties.controlType == typeof(TextInputControl))
                newOne = CreateTextInput(scene, properties, autoAddToScene, storyProperties);
            else if (properties.controlType == typeof(TextControl))
                newOne = CreateText(scene, properties, autoAddToScene, storyProperties);
            else if (properties.controlType == typeof(ImageControl))
                newOne = CreateImage(scene, properties, autoAddToScene, storyProperties);
            else if (properties.controlType == typeof(AudioControl))
                newOne = CreateAudio(scene, properties, autoAddToScene, storyProperties);
            else if (properties.controlType == typeof(FlipCardControl))
                newOne = CreateFlipCard(scene, properties, autoAddToScene, storyProperties);
            else if (properties.controlType == typeof(MatchingBoardControl))
                newOne = CreateMatchingBoard(scene, properties, autoAddToScene, storyProperties);
            else if (properties.controlType == typeof(TextAudioControl))
                newOne = CreateTextAudio(scene, properties, autoAddToScene, storyProperties);
            else if (properties.controlType == typeof(ParticleControl))
                newOne = CreateParticle(scene, properties, autoAddToScene);

            // In player mode, new controls are cleaned here; in editing mode, ApplyProperties has
            // already made GameObjectControls interactable instead.
            if (newOne && inPlayer)
            {
                newOne.Clean();
            }
            return newOne;
        }

        // Create - Flip Card
        public ObjectControl CreateObjectControl(FlipCardControl flipCard, bool frontSide,
            bool destroyUnneededComponents, ObjectProperties properties, bool autoAddToScene = true, StoryProperties storyProperties = null)
        {
            // The flip-card form supports only image, text input, text and audio; any other
            // controlType returns null.
            ObjectControl newOne = null;

            if (properties.controlType == typeof(ImageControl))
                newOne = CreateImage(flipCard, frontSide, destroyUnneededComponents, properties, autoAddToScene, storyProperties);
            else if (properties.controlType == typeof(TextInputControl))
                newOne = CreateTextInput(flipCard, frontSide, destroyUnneededComponents, properties, autoAddToScene, storyProperties);
            else if (properties.controlType == typeof(TextControl))
                newOne = CreateText(flipCard, frontSide, destroyUnneededComponents, properties, autoAddToScene, storyProperties);
            else if (properties.controlType == typeof(AudioControl))
                newOne = CreateAudio(flipCard, frontSide, destroyUnneededComponents, properties, autoAddToScene, storyProperties);

            if (newOne && inPlayer)
            {
                newOne.Clean();
            }
            return newOne;
        }

        // Audio

        // Create
        public AudioControl CreateAudio(SceneControl scene, ObjectProperties properties = null,
            bool autoAddToScene = true, StoryProperties storyProperties = null)
        {
            // Creation takes two steps: instantiate under root, then attach and apply. The scene
            // may be null (CreateTextAudio passes null), because OnCreateObjectControl checks it
            // before adding.
            var audio = CreateAudio(properties, storyProperties);
            OnCreateObjectControl(audio, properties, scene, autoAddToScene, storyProperties);
            return audio;
        }

        public AudioControl CreateAudio(FlipCardControl flipCard, bool frontSide, bool destroyUnneededComponents,
            ObjectProperties properties = null,
            bool autoAddToFlipCard = true, StoryProperties storyProperties = null)
        {
            var audio = CreateAudio(properties, storyProperties);
            OnCreateObjectControl(audio, properties, flipCard, frontSide, destroyUnneededComponents, autoAddToFlipCard, storyProperties);
            return audio;
        }
        
        private AudioControl CreateAudio(ObjectProperties properties, StoryProperties storyProperties)
        {
            // The third argument true is passed along with the prefab to root.Add; the story
            // properties are applied later, in ApplyProperties.
            return root.Add<AudioControl>(audioPrefab, GetName(properties, "Audio"), true);
        }

        /// <summary>
        /// With useDictionary, each key is the language for its clip; for example {"en": A, "": B}
        /// calls AddAudio("en", clipA) and AddAudio(clipB). Otherwise only assetObject is used,
        /// without a language. Assets that are unregistered, not SingleAssets, not AudioClips or
        /// already destroyed are skipped.
        /// </summary>
        private void ApplyAssetContent(AudioControl control, ObjectProperties properties)
        {
            void AddClip(AssetObject assetObject, string language)
            {
                var single = GetAsset(assetObject.assetId) as SingleAsset;
                if (!(single?.unityObject is AudioClip clip) || !clip) return;
                if (string.IsNullOrEmpty(language)) control.AddAudio(clip); else control.AddAudio(language, clip);
            }

            if (properties == null) return;
            if (properties.useDictionary)
            {
                if (properties.assetDictionary != null)
                {
                    foreach (var kv in properties.assetDictionary)
                    {
                        AddClip(kv.Value, kv.Key);
                    }
                }
            }
            else
            {
                if (properties.assetObject != null) AddClip(properties.assetObject, null);
            }
        }

        // Image

        // Create
        public ImageControl CreateImage(SceneControl scene, ObjectProperties properties = null,
            bool autoAddToScene = true, StoryProperties storyProperties = null)
        {
            var image = CreateImage(properties, storyProperties);
            OnCreateObjectControl(image, properties, scene, autoAddToScene, storyProperties);
            return image;
        }

        public ImageControl CreateImage(FlipCardControl flipCard, bool frontSide,
            bool destroyUnneededComponents, ObjectProperties properties = null,
            bool autoAddToFlipCard = true, StoryProperties storyProperties = null)
        {
            var image = CreateImage(properties, storyProperties);
            OnCreateObjectControl(image, properties, flipCard, frontSide, destroyUnneededComponents, autoAddToFlipCard, storyProperties);
            return image;
        }
        
        private ImageControl CreateImage(ObjectProperties properties, StoryProperties storyProperties)
        {
            return root.Add<ImageControl>(imagePrefab, GetName(properties, "Image"), true);
        }

        /// <summary>
        /// Follows the audio pattern with Texture2D: dictionary keys become languages, and an empty
        /// key or the single assetObject goes to the language-less AddImage.
        /// </summary>
        private void ApplyAssetContent(ImageControl control, ObjectProperties properties)
        {
            void AddTexture(AssetObject assetObject, string language)
            {
                var single = GetAsset(assetObject.assetId) as SingleAsset;
                if (!(single?.unityObject is Texture2D texture) || !texture) return;
                if (string.IsNullOrEmpty(language)) control.AddImage(texture); else control.AddImage(language, texture);
            }

            if (properties == null) return;
            if (properties.useDictionary)
            {
                if (properties.assetDictionary != null)
                {
                    foreach (var kv in properties.assetDictionary)
                    {
                        AddTexture(kv.Value, kv.Key);
                    }
                }
            }
            else
            {
                if (properties.assetObject != null) AddTexture(properties.assetObject, null);
            }
        }

        // Text

        // Create
        public TextControl CreateText(SceneControl scene, ObjectProperties properties = null,
            bool autoAddToScene = true, StoryProperties storyProperties = null, string content = null)
        {
            var text = CreateText(properties, storyProperties, content);
            OnCreateObjectControl(text, properties, scene, autoAddToScene, storyProperties);
            return text;
        }

        public TextControl CreateText(FlipCardControl flipCard, bool frontSide, bool destroyUnneededComponents,
            ObjectProperties properties = null,
            bool autoAddToScene = true, StoryProperties storyProperties = null, string content = null)
        {
            var text = CreateText(properties, storyProperties, content);
            OnCreateObjectControl(text, properties, flipCard, frontSide, destroyUnneededComponents, autoAddToScene, storyProperties);
            return text;
        }

        private TextControl CreateText(ObjectProperties properties, StoryProperties storyProperties, string content)
        {
            // The serialized font is set before properties and asset fonts are applied, so it
            // stays in use when no bundle font is found.
            var text = root.Add<TextControl>(textPrefab, GetName(properties, "Text"), true);
            text.defaultFont = font;
            // Given content is stored both as plain content and, with story properties, as one
            // entry in the default-language content dictionary, for example "en:Hello" when
            // defaultLanguage is en and content is Hello.
            if (content != null)
            {
                text.SetProperty("content", content);
                if (storyProperties != null) text.SetProperty("contentDictionary", $"{storyProperties.defaultLanguage}:{content}");
            }

            return text;
        }

        /// <summary>
        /// Text content is read only from TextProperties with useContentDictionary set; entries
        /// with an empty key are skipped, but empty values are kept. Fonts are then resolved from
        /// registered BundleAssets through Backend.GetBundleObject, keyed by language in the same
        /// way as audio.
        /// </summary>
        private void ApplyAssetContent(TextControl control, ObjectProperties properties)
        {
            void AddFont(AssetObject assetObject, string lang)
            {
                // Unlike the text-input version, this helper tolerates a null asset entry in the
                // dictionary.
                if (assetObject == null) return;
                var bundle = GetAsset(assetObject.assetId) as BundleAsset;
                if (bundle?.bundle)
                {
                    var font = Backend.Instance.GetBundleObject<TMPro.TMP_FontAsset>(bundle, assetObject);
                    if (font)
                    {
                        if (string.IsNullOrEmpty(lang)) control.AddFont(font); else control.AddFont(lang, font);
                    }
                }
            }
            if (properties is TextProperties textProps)
            {
                if (textProps.useContentDictionary)
                {
                    var dict = textProps?.contentDictionary;
                    if (dict != null)
                    {
                        foreach (var pair in dict)
                        {
                            if (string.IsNullOrEmpty(pair.Key)) continue;
                            control.AddText(pair.Key, pair.Value);
                        }
                    }
                }
            }

            // Reached for any properties; the font step below applies equally to
            // non-TextProperties.
            if (properties == null) return;
            if (properties.useDictionary)
            {
                if (properties.assetDictionary != null)
                {
                    foreach (var kv in properties.assetDictionary)
                    {
                        AddFont(kv.Value, kv.Key);
                    }
                }
            }
            else
            {
                if (properties.assetObject != null) AddFont(properties.assetObject, null);
            }
        }

        // TextInput

        // Create
        public TextInputControl CreateTextInput(SceneControl scene, ObjectProperties properties = null,
            bool autoAddToScene = true,
            StoryProperties storyProperties = null)
        {
            var text = CreateTextInput(properties, storyProperties);
            OnCreateObjectControl(text, properties, scene, autoAddToScene, storyProperties);
            return text;
        }

        public TextInputControl CreateTextInput(FlipCardControl flipCard, bool frontSide,
            bool destroyUnneededComponents, ObjectProperties properties = null,
            bool autoAddToScene = true, StoryProperties storyProperties = null)
        {
            var text = CreateTextInput(properties, storyProperties);
            OnCreateObjectControl(text, properties, flipCard, frontSide, destroyUnneededComponents, autoAddToScene, storyProperties);
            return text;
        }

        private TextInputControl CreateTextInput(ObjectProperties properties, StoryProperties storyProperties)
        {
            return root.Add<TextInputControl>(textInputPrefab, GetName(properties, "TextInput"), true);
        }

        /// <summary>
        /// Text-input content and placeholders are applied whenever their dictionaries exist; no
        /// use flag is checked. Entries whose value is null or empty are skipped, while empty keys
        /// are passed on. Fonts follow the same bundle lookup as TextControl.
        /// </summary>
        private void ApplyAssetContent(TextInputControl control, ObjectProperties properties)
        {
            void AddFont(AssetObject assetObject, string language)
            {
                var bundle = GetAsset(assetObject.assetId) as BundleAsset;
                if (bundle?.bundle)
                {
                    var font = Backend.Instance.GetBundleObject<TMPro.TMP_FontAsset>(bundle, assetObject);
                    if (font)
                    {
                        if (string.IsNullOrEmpty(language)) control.AddFont(font); else control.AddFont(language, font);
                    }
                }
            }
            if (properties is TextInputProperties textInputProperties)
            {
                if (textInputProperties.contentDictionary != null)
                {
                    foreach (var pair in textInputProperties.contentDictionary)
                    {
                        if (string.IsNullOrEmpty(pair.Value)) continue;
                        control.AddText(pair.Key, pair.Value);
                    }
                }

                if (textInputProperties.placeholderDictionary != null)
                {
                    foreach (var pair in textInputProperties.placeholderDictionary)
                    {
                        if (string.IsNullOrEmpty(pair.Value)) continue;
                        control.AddPlaceholder(pair.Key, pair.Value);
                    }
                }
            }

            if (properties == null) return;
            if (properties.useDictionary)
            {
                if (properties.assetDictionary != null)
                {
                    foreach (var kv in properties.assetDictionary)
                    {
                        AddFont(kv.Value, kv.Key);
                    }
                }
            }
            else
            {
                if (properties.assetObject != null) AddFont(properties.assetObject, null);
            }
        }

        // Model

        // Create

        public ModelControl CreateModel(SceneControl scene, ObjectProperties properties = null,
            bool autoAddToScene = true)
        {
            // The model prefab comes from a bundle when the properties point to one, otherwise
            // modelPrefab is used.
            return CreateControlWithGameObject<ModelControl>(scene, GetAssetPrefab(properties, modelPrefab),
                properties, autoAddToScene);
        }

        public ModelControl CreateModel(FlipCardControl flipCard, bool frontSide,
            bool destroyUnneededComponents, ObjectProperties properties = null,
            bool autoAddToScene = true)
        {
            return CreateControlWithGameObject<ModelControl>(flipCard, frontSide, destroyUnneededComponents, GetAssetPrefab(properties, modelPrefab), properties,
                autoAddToScene);
        }

        // Flip Card

        // Create
        public FlipCardControl CreateFlipCard(SceneControl scene, ObjectProperties properties = null,
            bool autoAddToScene = true, StoryProperties storyProperties = null)
        {
            // interactable is set after ApplyProperties, so flip cards are interactable even in
            // player mode, where ApplyProperties would not set it.
            var flipCard = CreateFlipCard(properties);
            
            OnCreateObjectControl(flipCard, properties, scene, autoAddToScene, storyProperties);
            flipCard.interactable = true;
            return flipCard;
        }

        public FlipCardControl CreateFlipCard(FlipCardControl flipCard, bool frontSide,
            bool destroyUnneededComponents, ObjectProperties properties = null,
            bool autoAddToScene = true)
        {
            var newCard = CreateFlipCard(properties);
            
            OnCreateObjectControl(newCard, properties, flipCard, frontSide, destroyUnneededComponents, autoAddToScene);
            newCard.interactable = true;
            return newCard;
        }

        /// <summary>
        /// The location is used only when autoAddToBoard is true, in which case the board must be
        /// non-null.
        /// </summary>
        public FlipCardControl CreateFlipCard(MatchingBoardControl board, Location location,
            ObjectProperties properties = null, bool autoAddToBoard = true)
        {
            var card = CreateFlipCard(properties);

            OnCreateObjectControl(card, properties, board, location, autoAddToBoard);
            card.interactable = true;
            return card;
        }
        
        private FlipCardControl CreateFlipCard(ObjectProperties properties)
        {
            return root.Add<FlipCardControl>(flipCardPrefab, GetName(properties, "FlipCard"), true);
        }

        // Matching Board

        // Create
        public MatchingBoardControl CreateMatchingBoard(SceneControl scene, ObjectProperties properties = null,
            bool autoAddToScene = true, StoryProperties storyProperties = null)
        {
            // Created through the root.Add form without a prefab. The board's checkerboard gets
            // flipCardPrefab as its piece template, and the prefab's BoxCollider size as its piece
            // size.
            var board = root.Add<MatchingBoardControl>(GetName(properties, "MatchingBoard"));
            board.checkerboard.pieceOriginal = flipCardPrefab;
            board.checkerboard.pieceSize = flipCardPrefab.GetComponent<BoxCollider>().size;

            OnCreateObjectControl(board, properties, scene, autoAddToScene, storyProperties);
            return board;
        }

        // TextAudio

        // Create
        public TextAudioControl CreateTextAudio(SceneControl scene, ObjectProperties properties = null,
            bool autoAddToScene = true, StoryProperties storyProperties = null)
        {
            // Builds a composite. An audio child is created only when audio properties exist; a
            // text child is always created. Both are made with a null scene and autoAdd false, so
            // they attach only to this control. Then the time content is added, and the composite
            // itself goes through OnCreateObjectControl.
            var textAudio = root.Add<TextAudioControl>(GetName(properties, "TextAudio"));

            var textAudioProperties = properties as TextAudioProperties;
            if (textAudioProperties?.audio != null)
            {
                var audio = CreateAudio(null, textAudioProperties.audio, false, storyProperties);
                textAudio.AttachAudio(audio);
            }

            var textProperties = textAudioProperties?.text;
            if (textProperties == null)
            {
                // A text child is still needed without text properties; the fresh properties have
                // useContentDictionary off, so no dictionary content is applied.
                textProperties = new TextProperties();
                textProperties.useContentDictionary = false;
            }
            var text = CreateText(null, textProperties, false, storyProperties);
            textAudio.AttachText(text);

            if (textAudioProperties?.contentDictionary != null)
            {
                foreach (var pair in textAudioProperties.contentDictionary)
                {
                    // Time entries with null values are skipped; their keys are passed to
                    // AddTimeContent unchanged.
                    if (pair.Value != null)
                    {
                        textAudio.AddTimeContent(pair.Key, pair.Value);
                    }
                }
            }

            OnCreateObjectControl(textAudio, properties, scene, autoAddToScene, storyProperties);
            return textAudio;
        }

        // Particle

        // Create
        public ParticleControl CreateParticle(SceneControl scene, ObjectProperties properties = null,
            bool autoAddToScene = true)
        {
            return CreateControlWithGameObject<ParticleControl>(scene, GetAssetPrefab(properties, particlePrefab),
                properties, autoAddToScene);
        }

        /// <summary>
        /// Flip-card counterpart of CreateParticle, with the same bundle-or-default prefab choice.
        /// </summary>
        public ParticleControl CreateParticleControl(FlipCardControl flipCard, bool frontSide,
            bool destroyUnneededComponents, ObjectProperties properties = null,
            bool autoAddToScene = true)
        {
            return CreateControlWithGameObject<ParticleControl>(flipCard, frontSide, destroyUnneededComponents, GetAssetPrefab(properties, particlePrefab), properties,
                autoAddToScene);
        }

        // GameObject Control

        public T CreateControlWithGameObject<T>(SceneControl scene, GameObject prefab, ObjectProperties properties = null,
            bool autoAddToScene = true) where T : ObjectControl
        {
            var control = CreateControlWithPrefab<T>(prefab, properties);
            OnCreateObjectControl(control, properties, scene, autoAddToScene);
            return control;
        }

        public T CreateControlWithGameObject<T>(FlipCardControl flipCard, bool frontSide,
            bool destroyUnneededComponents, GameObject prefab, ObjectProperties properties = null,
            bool autoAddToScene = true) where T : ObjectControl
        {
            var control = CreateControlWithPrefab<T>(prefab, properties);
            OnCreateObjectControl(control, properties, flipCard, frontSide, destroyUnneededComponents, autoAddToScene);
            return control;
        }

        /// <summary>
        /// Example: assetObject names a registered BundleAsset with a loaded bundle whose object is
        /// a GameObject, so that prefab is returned. A missing asset, an unloaded bundle or a
        /// non-GameObject falls back to defaultPrefab.
        /// </summary>
        private GameObject GetAssetPrefab(ObjectProperties properties, GameObject defaultPrefab)
        {
            if (properties?.assetObject != null && GetAsset(properties.assetObject.assetId) is BundleAsset bundle && bundle.bundle)
            {
                var bundleObject = Backend.Instance.GetBundleObject(bundle, properties.assetObject);
                if (bundleObject is GameObject prefab)
                {
                    return prefab;
                }
            }

            return defaultPrefab;
        }

        private T CreateControlWithPrefab<T>(GameObject prefab, ObjectProperties properties) where T : ObjectControl
        {
            // Without properties, the name is the type name, for example "ModelControl" or
            // "ParticleControl".
            return root.Add<T>(prefab, GetName(properties, typeof(T).Name), true);
        }

        // On Create
        private void OnCreateObjectControl(ObjectControl control, ControlProperties properties, SceneControl scene,
            bool autoAddToScene, StoryProperties storyProperties = null)
        {
            // Stop runs before attaching. The control is inside its scene before properties and
            // content are applied.
            control.Stop();
            if (autoAddToScene && scene) scene.AddControl(control);
            ApplyProperties(control, properties, storyProperties);
        }

        /// <summary>
        /// When destroyUnneededComponents is true, flipCard must be non-null, because the cleanup
        /// call below does not check it. The cleanup runs after the new control and its content are
        /// in place.
        /// </summary>
        private void OnCreateObjectControl(ObjectControl control, ControlProperties properties, FlipCardControl flipCard,
            bool frontSide,
            bool destroyUnneededComponents, bool autoAddToFlipCard, StoryProperties storyProperties = null)
        {
            control.Stop();
            if (autoAddToFlipCard && flipCard)
            {
                if (frontSide)
                    flipCard.AddFrontControl(control);
                else
                    flipCard.AddBackControl(control);
            }

            ApplyProperties(control, properties, storyProperties);
            if (destroyUnneededComponents) flipCard.DestroyUnneededComponentsInChildren();
        }

        /// <summary>
        /// Relocation runs after ApplyProperties and is skipped when autoAddToBoard is false. It
        /// does not check the board, so autoAddToBoard true needs a non-null board.
        /// </summary>
        private void OnCreateObjectControl(FlipCardControl control, ControlProperties properties,
            MatchingBoardControl board, Location location, bool autoAddToBoard, StoryProperties storyProperties = null)
        {
            control.Stop();
            if (autoAddToBoard && board)
            {
                board.AddControl(control);
            }
            ApplyProperties(control, properties, storyProperties);
            if (autoAddToBoard)
            {
                board.RelocateOnBoard(control, location);
            }
        }

        /// <summary>
        /// Language is set first, with the default language passed for both arguments. Properties
        /// are stored only when their runtime type equals control.propertiesType. Otherwise
        /// ForceSetProperties runs and the control gets a counter-based name. UseIdAsName runs
        /// last, after every other step.
        /// </summary>
        private void ApplyProperties(Control control, ControlProperties properties, StoryProperties storyProperties)
        {
            if (storyProperties != null) control.ChangeLanguage(storyProperties.defaultLanguage, storyProperties.defaultLanguage);
            if (!inPlayer && control is GameObjectControl gameObjectControl)
            {
                gameObjectControl.interactable = true;
            }
            // Example: base ObjectProperties given to a TextControl whose propertiesType is
            // TextProperties fail this check, yet the same properties still drive
            // ApplyAssetContent below.
            if (properties != null && properties.GetType() == control.propertiesType)
            {
                control.properties = properties;
            }
            else
            {
                control.ForceSetProperties();
                control.name = ControlCounter.GetIncrementalName(control);
            }
            // Per-language content is handed on once the control has its language and its
            // dictionary flags, so each language's entry is kept for ChangeLanguage.
            ApplyAssetContent(control, properties as ObjectProperties);

            if (storyProperties != null && control is ObjectControl objectControl)
            {
                // The story's language list is given only to ObjectControls, and only after their
                // content has been added.
                objectControl.UpdateLanguageList(storyProperties.languages);
            }
            control.UseIdAsName();
        }

        #endregion
    }
}
