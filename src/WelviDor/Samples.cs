/*
 * Builds a fixed set of demo stories as in-memory trees of scenes, controls, assets and triggered
 * actions, and serves them to the rest of the program. The static constructor calls all fourteen
 * builder methods once. It keeps the results in _stories and a parallel list of ids and names in
 * _dataList; GetDataList returns that list and GetStory searches _stories by story id. The nested
 * Assets classes build a fresh asset record on each read, which the builders add to a story's
 * assets and name by id from its controls. Separately, Update maps a released key to one builder,
 * builds a new story, serializes it to JSON and logs it.
 */
using System;
using System.Collections.Generic;
using WelviDor.Object;
using TMPro;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace WelviDor {
/// <summary>
/// Holds the built-in demo stories. Update logs one as JSON when a number, minus, equals or
/// back-quote key is released.
/// </summary>
public class Samples : Singleton<Samples> {
#region IMPL
    /// <summary>
    /// Filled once by the static constructor and read by GetStory. The builder methods themselves
    /// do not use this list.
    /// </summary>
    static readonly List<Data.Properties.StoryProperties> _stories;
    /// <summary>
    /// Parallel to _stories, holding only id and name. Entries are in the same order.
    /// </summary>
    static readonly List<Data.Backend.StoryData> _dataList;
    /// <summary>
    /// Three scenes, one per animal. Each scene has its own audio control, caption, model and
    /// action list, and the story id is new on every call.
    /// </summary>
    public static Data.Properties.StoryProperties GetSampleStory03() {
        // Guid.NewGuid gives this story a different id on every call. The static constructor keeps
        // the id from its own call, so a story built again later, as Update does, cannot be looked
        // up through GetStory. The scene, control and sound ids below are literals and come out
        // the same on every call.
        var storyId = Guid.NewGuid();

        // The two language names here are the keys that the captions' contentDictionary entries
        // use below. The audio controls' assetDictionary entries carry only an English key, so no
        // Vietnamese sound is declared for any scene of this story.
        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Dog Dove Dragon",
            languages = new List<string> {"English", "Vietnamese"}
        };

        // Each read of an Assets.Bundle property builds a new AssetData, so this story owns its
        // three bundle records. The models below name the same bundles by Assets.Bundle.X.id. That
        // id is a literal inside the property, so the id a model holds equals the id of the record
        // added here.
        story.assets.Add(Assets.Bundle.Dog);
        story.assets.Add(Assets.Bundle.Dove);
        story.assets.Add(Assets.Bundle.Dragon);

        // The sfx asset ids are fixed so the audio controls below can point at them by assetId.
        var dogSfxId = new Guid("a276c4bb-7925-42e2-8665-c7e7f74597a1");
        // The sound asset is declared on the story with a single url field, not the per-platform
        // Urls object that the Assets records fill. Its id comes from the dogSfxId local, which
        // the dog audio control names twice below: once in assetObject and once in the English
        // assetDictionary entry.
        story.assets.Add(new Data.Asset.AssetData {
            id = dogSfxId,
            name = "Dog Sfx",
            url = "http://203.0.113.10/media/asset/audio/dog.mp3",
            type = Data.Asset.AssetType.Image,
        });
        // The dove sound follows the dog pattern: a literal id kept in a local, then a story asset
        // with that id, so the dove audio control can name it as assetId.
        var doveSfxId = new Guid("0cd5f79d-ec58-4f25-a734-4285765ccf8e");
        story.assets.Add(new Data.Asset.AssetData {
            id = doveSfxId,
            name = "Dove Sfx",
            url = "http://203.0.113.10/media/asset/audio/dove.mp3",
            type = Data.Asset.AssetType.Image,
        });

        // The dragon sound is the last of the three sound assets. story.assets therefore ends with
        // the three bundles followed by the dog, dove and dragon sounds, in that order.
        var dragonSfxId = new Guid("4a8e8b7d-2130-4e0a-831b-dd49645b52ba");
        story.assets.Add(new Data.Asset.AssetData {
            id = dragonSfxId,
            name = "Dragon Sfx",
            url = "http://203.0.113.10/media/asset/audio/dragon.mp3",
            type = Data.Asset.AssetType.Image,
        });
        
        // Dog
        {
            // The scene id is a literal. The same literal is the first scene id in samples 00, 01,
            // 02, 04 and 05, so it is not unique across builders; within this story the three
            // scenes use three different literals.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("9240e215-97eb-4267-a68a-221914ab8769"),
                name = "Dog scene",
            };
            // Scenes enter story.scenes in the order of these Add calls, so the dog scene is
            // first, the dove second and the dragon third.
            story.scenes.Add(scene);

            // This id is shared by the audio control and the AudioComponents that play it.
            // customTargetId must equal the audio control's id.
            var dogSfxTargetId = new Guid("4d73ef0b-b6f3-4dbb-9a51-442c67a17987");
            // A sound is reached through two ids: an AudioComponent names this control by
            // customTargetId, and this control names the story asset by assetId. assetObject and
            // the English entry of assetDictionary hold equal AssetObject values built separately,
            // each typed through SupportedObjects.GetTypeFromExtension with .mp3.
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = dogSfxTargetId,
                name = "Dog sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = dogSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = dogSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            // The caption is placed at y = -3 with zero rotation and unit scale. content holds the
            // English word, and contentDictionary holds one entry for each language listed on the
            // story. The font is white, and the alignment comes from converting
            // TextAlignmentOptions.Center with ToTextAlignment.
            scene.controls.Add(new Data.Properties.TextProperties {
                id = new Guid("ab21e42f-d957-452f-b7c1-16d32c12e535"),
                name = "Dog text",
                size = new Vector2(100, 30),
                position = new Vector3(0, -3),
                rotation = Vector3.zero,
                scale = Vector3.one,
                content = "Dog",
                contentDictionary = new StringDictionary {
                        {"English", "Dog"},
                        {"Vietnamese", "Chó"},
                    },
                fontColor = Color.white,
                textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            });
            // The model is added to the scene before its actions are set. Because the scene keeps
            // the reference, the actions assigned afterwards still apply.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("95381e43-10c9-4f83-a2c4-4e5db1dc5f79"),
                name = "Dog",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Dog.id,
                    name = "Assets/Models/Resources/Dog.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            // The model is the third control of the scene, after the audio control and the
            // caption. Its assetObject names the bundle by id and the prefab by a path passed
            // through ToLower, so the stored name is all lower case. In the states below, main is
            // set on the looping idle animation at SceneStart and on the move component at Tap;
            // neither state sets it on an AudioComponent.
            scene.controls.Add(model);
            
            // On SceneStart the sound plays once while the idle loop runs. On Tap the model moves
            // forward and returns, with run animation and looping sound.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = dogSfxTargetId,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Idled",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveForwardComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Run",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        },
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = dogSfxTargetId,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }

        // Dove
        {
            // The dove scene is built in the same order as the dog scene: the scene is appended,
            // then the audio control, the caption and the model are added to its controls.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("7594dff8-6c22-4182-914c-012cffe144bb"),
                name = "Dove scene",
            };
            story.scenes.Add(scene);

            // The dove target id is a different literal from the dog target id, so the dove's
            // AudioComponent names the dove audio control and not the one in the dog scene.
            var doveSfxTargetId = new Guid("df6911b4-ddf6-486d-9125-26eba4a87bb0");
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = doveSfxTargetId,
                name = "Dove sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = doveSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = doveSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            // Same caption layout as the dog scene: y = -3, zero rotation, unit scale, white font,
            // centred, with the English and Vietnamese words in contentDictionary.
            scene.controls.Add(
                new Data.Properties.TextProperties {
                    id = new Guid("d2058724-1ff5-416d-9328-5d8799b7f21f"),
                    name = "Dove text",
                    size = new Vector2(100, 30),
                    position = new Vector3(0, -3),
                    rotation = Vector3.zero,
                    scale = Vector3.one,
                    content = "Dove",
                    contentDictionary = new StringDictionary {
                        {"English", "Dove"},
                        {"Vietnamese", "Bồ câu"},
                    },
                    fontColor = Color.white,
                    textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                }
            );
            // The dove model id is the same literal used for the model or image of the second
            // scene in samples 00, 01, 02, 04 and 05, and for the whale front image in sample 06.
            // Within this story it differs from the dog model id.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("ad26ba4e-9714-4dba-bec7-35ca7c9d0ae8"),
                name = "Dove",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Dove.id,
                    name = "Assets/Models/Resources/Dove.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            // The tap state here uses MoveUpComponent at speed 2 where the dog uses
            // MoveForwardComponent at speed 10, and the idle clip is named idle2. The tap move
            // still sets returnToOrigin and is marked main, as in the dog scene.
            scene.controls.Add(model);
            
            // The dove has no tap sound; tapping only moves it up and plays the flying loop.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                           customTargetId = doveSfxTargetId,
                           playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "idle2",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveUpComponent{
                            returnToOrigin = true,
                            speed = 2,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "fly",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }
        
        // Dragon
        {
            // The dragon scene id is the same literal used for the steam roller scenes of samples
            // 04 and 12.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("06a65f2e-6195-4b87-b028-2296eb553de0"),
                name = "Dragon scene",
            };
            story.scenes.Add(scene);

            // The dragon audio target id is again a separate literal, so each of the three scenes
            // has its own audio control id for its AudioComponents to name.
            var dragonSfxTargetId = new Guid("b68012c2-fa05-47f2-addc-af095c60ea54");
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = dragonSfxTargetId,
                name = "Dragon sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = dragonSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = dragonSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            scene.controls.Add(
                new Data.Properties.TextProperties {
                    id = new Guid("9eaf703a-732a-4688-8c8b-55585b3c63f6"),
                    name = "Dragon text",
                    size = new Vector2(100, 30),
                    position = new Vector3(0, -3),
                    rotation = Vector3.zero,
                    scale = Vector3.one,
                    content = "Dragon",
                    contentDictionary = new StringDictionary {
                        {"English", "Dragon"},
                        {"Vietnamese", "Rồng lửa"},
                    },
                    fontColor = Color.white,
                    textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                }
            );
            // Animation names are plain strings chosen per model: the dog uses Idled, the dove
            // idle2 and the dragon idle. Nothing in this method checks them against the prefab, so
            // a name that differs from a clip in the bundle is not caught here.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("15085936-44a4-4351-97ab-740013700a69"),
                name = "Dragon",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Dragon.id,
                    name = "Assets/Models/Resources/Dragon.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            // The dragon is the last control added to the last scene, so the dragon scene's
            // controls list ends with its model.
            scene.controls.Add(model);
            
            // The dragon uses the same start and tap pattern as the dove, with speed 2 for the
            // upward move.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                           customTargetId = dragonSfxTargetId,
                           playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "idle",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveUpComponent{
                            returnToOrigin = true,
                            speed = 2,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "fly",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }

        // The scenes, controls, actions and asset records in the returned graph are all created
        // during this call. A caller may change them without affecting the copy that the static
        // constructor stored in _stories.
        return story;
    }
    /// <summary>
    /// This is the only sample with a fixed story id, so GetStory can reach it with a constant. The
    /// scene fades in over one unit of duration.
    /// </summary>
    public static Data.Properties.StoryProperties GetSampleStory13() {
        // Because the id is a literal, the copy built by the static constructor and any later
        // build share it. GetStory with this id returns the stored copy rather than building a new
        // one.
        var storyId = new Guid("37f19951-97ef-4b08-acf4-bcde53689532");

        // No languages list is set here, unlike the other builders, so the story keeps whatever
        // StoryProperties gives by default. None of the controls below sets a per-language
        // dictionary either.
        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Gestures",
        };

        // The story declares one bundle, one image and one audio asset. The bear models name the
        // bundle by Assets.Bundle.Bear.id, the tiger image names Assets.Image.Tiger.id, and the
        // scene audio names Assets.Audio.Elephant by its id and its name.
        story.assets.Add(Assets.Bundle.Bear);
        story.assets.Add(Assets.Image.Tiger);
        story.assets.Add(Assets.Audio.Elephant);

        // This is the one scene of the story. Its FadeTransition has duration 1; sample 00 uses
        // the same duration with a FadeTransition on its first scene and a PushTransition on its
        // second.
        var scene = new Data.Properties.SceneProperties {
            id = new Guid("052a10b0-d937-4757-8d86-4c9d692d224e"),
            name = "Bear scene",
            transition = new TransitionSystem.FadeTransition {
                duration = 1
            },
        };
        story.scenes.Add(scene);

        // The audio sits in scene.audios rather than scene.controls. Its targetId equals the Bear
        // 1 model id below, which ties the two together.
        var audio = new Data.Properties.AudioProperties {
            id = new Guid("0c24201d-c1f0-46ba-b33f-b0d341db0fc5"),
            name = "",
            targetId = new Guid("2d603f47-7138-4314-9665-92dac0915b69"),
            assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Audio.Elephant.id,
                    name = Assets.Audio.Elephant.name,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
        };
        // The bear's tap action below reads audio.id from this local, so the declaration has to
        // stay above the bear block. Moving it below would not compile, because C# does not let a
        // local be used before its declaration.
        scene.audios.Add(audio);

        // Bear
        {
            // Bear 1 is placed at x = 4 and turned 135 degrees about y. Bear 2 below keeps its
            // default position and is turned -135 degrees. rotatable takes a Bool2 here and a
            // plain true on Bear 2, so the property accepts both forms. Of the two bears, only
            // Bear 1 sets movable.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("2d603f47-7138-4314-9665-92dac0915b69"),
                name = "Bear 1",
                position = new Vector3(4, 0, 0),
                rotation = new Vector3(0f, 135f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Bear.id,
                    name = "Assets/Models/Resources/Bear.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },  
                rotatable = new Bool2(true, true),
                movable = true,
            };
            // The model is added to the scene before defaultAction and actions are assigned
            // through the model local.
            scene.controls.Add(model);
            // components is filled by a collection initializer nested in an object initializer.
            // Without new, C# calls Add on the list that DefaultControlAction already holds rather
            // than assigning a new list, so that type's constructor has to create the list for
            // this line to work.
            model.defaultAction = new ActionSystem.DefaultControlAction {
                components = {
                    new ActionSystem.Component.AnimationComponent{
                        // idleSmell is the same clip name that the bear uses in samples 00 and 01.
                        animationName = "idleSmell",
                        playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                    },
                },
            };
            // TapOnSelected rather than Tap means the bear acts only when tapped while already
            // selected, which lets the gesture flags above work first.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.TapOnSelected,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveForwardComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        },
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = audio.id,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "run",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }

        // Bear duplicate
        {
            // Bear 2 reuses the Bear bundle and prefab path under its own id. It has no
            // defaultAction and no actions, so it carries only its gesture flags, rotatable and
            // scalable, with movable left unset.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("8c04a33b-7126-4d3f-86f6-28edbe5817cf"),
                name = "Bear 2",
                rotation = new Vector3(0f, -135f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Bear.id,
                    name = "Assets/Models/Resources/Bear.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },  
                rotatable = true,
                scalable = true,
            };
            // Bear 2 is the second model in scene.controls, after Bear 1; the tiger image follows
            // it.
            scene.controls.Add(model);
        }

        // Tiger 
        {
            // This image reuses an id that other samples give to models. Ids only need to be
            // unique within this story.
            var model = new Data.Properties.ImageProperties {
                id = new Guid("95381e43-10c9-4f83-a2c4-4e5db1dc5f79"),
                name = "Tiger",
                position = new Vector3(-2, -2),
                size = new Vector2(3, 3),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Image.Tiger.id,
                    type = SupportedObjects.GetTypeFromExtension(".png"),
                },
                movable = true,
                rotatable = true,
                scalable = true,
            };
            // The image is added to the scene before its actions are assigned, the same order the
            // bear block uses.
            scene.controls.Add(model);
            
            // The tiger's single state holds one MoveRightComponent with returnToOrigin, speed 10
            // and main set, and no animation or sound component. Like Bear 1, it fires on
            // TapOnSelected rather than Tap.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.TapOnSelected,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveRightComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        }
                    )
                ),
            };
        }

        // The returned story has one scene with three controls, Bear 1, Bear 2 and the tiger
        // image, and the one audio added to scene.audios in this method.
        return story;
    }
    /// <summary>
    /// Shows models with no sound. Bear 2 has only a default idle action, while Bear also reacts to
    /// a tap.
    /// </summary>
    public static Data.Properties.StoryProperties GetSampleStory00() {
        // The story id is new on every call, while the two scene ids below are the same literals
        // as the first two scenes of samples 01 to 05.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "No Audio",
            languages = new List<string> {"English", "Vietnamese"}
        };

        // Both bundles are declared up front. Bear is used by the two bear models of the first
        // scene and Buffalo by the model of the second.
        story.assets.Add(Assets.Bundle.Bear);
        story.assets.Add(Assets.Bundle.Buffalo);

        // The first scene fades in with duration 1; the second scene below uses a PushTransition
        // with the same duration.
        var scene = new Data.Properties.SceneProperties {
            id = new Guid("9240e215-97eb-4267-a68a-221914ab8769"),
            name = "Bear scene",
            transition = new TransitionSystem.FadeTransition {
                duration = 1
            },
        };
        story.scenes.Add(scene);

        // The caption font here is black, where the captions of samples 01 to 04 are white. The
        // caption reuses the first-scene caption id literal of those samples.
        scene.controls.Add(
            new Data.Properties.TextProperties {
                id = new Guid("ab21e42f-d957-452f-b7c1-16d32c12e535"),
                name = "Bear text",
                size = new Vector2(100, 30),
                position = new Vector3(0, -3),
                rotation = Vector3.zero,
                scale = Vector3.one,
                content = "Bear",
                contentDictionary = new StringDictionary {
                        {"English", "Bear"},
                        {"Vietnamese", "Gấu"},
                    },
                fontColor = Color.black,
                textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            }
        );
         // bear2 is declared and added before bear, so it comes first in scene.controls. It stands
         // at x = 4, turned 135 degrees, and its id literal is not shared with any other model in
         // this file.
         var bear2 = new Data.Properties.ModelProperties {
                id = new Guid("2fddf397-cf91-411e-9379-4ccd1456037a"),
                name = "Bear 2",
                position = new Vector3(4, 0, 0),
                rotation = new Vector3(0f, 135f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Bear.id,
                    name = "Assets/Models/Resources/Bear.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };
        scene.controls.Add(bear2);

        // defaultAction sets the idle state without a trigger, where other samples use a
        // SceneStart action.
        bear2.defaultAction = new ActionSystem.DefaultControlAction {
            components = {
                new ActionSystem.Component.AnimationComponent{
                    animationName = "idleSmell",
                    playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                },
            },
        };

        // bear takes the model id literal used for the first-scene model in samples 01 to 04. It
        // keeps its default position and is turned -90 degrees about y, like the other single
        // models.
        var bear = new Data.Properties.ModelProperties {
                id = new Guid("95381e43-10c9-4f83-a2c4-4e5db1dc5f79"),
                name = "Bear",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Bear.id,
                    name = "Assets/Models/Resources/Bear.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

        scene.controls.Add(bear);
        
        // bear gets the same looping idleSmell default as bear2 and also a Tap action, so of the
        // two models only bear reacts to a tap.
        bear.defaultAction = new ActionSystem.DefaultControlAction {
            components = {
                new ActionSystem.Component.AnimationComponent{
                    animationName = "idleSmell",
                    playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                },
            },
        };

        // The tap state pairs a main MoveForwardComponent, at speed 10 with returnToOrigin, with a
        // looping run clip. No AudioComponent appears anywhere in this story, which matches the
        // story name.
        bear.actions = new List<ActionSystem.ControlAction> {
            new ActionSystem.ControlAction(
                ActionSystem.Trigger.TriggerType.Tap,
                new ActionSystem.ActionState(
                    new ActionSystem.Component.MoveForwardComponent{
                        returnToOrigin = true,
                        speed = 10,
                        main = true,
                    },
                    new ActionSystem.Component.AnimationComponent {
                        animationName = "run",
                        playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                    }
                )
            ),
        };

        // The second scene enters with a push transition while the first uses a fade.
        var sceneB = new Data.Properties.SceneProperties {
            id = new Guid("7594dff8-6c22-4182-914c-012cffe144bb"),
            name = "Buffalo scene",
            transition = new TransitionSystem.PushTransition {
                duration = 1
            },
        };
        // sceneB is appended after the first scene, so it is second in story.scenes.
        story.scenes.Add(sceneB);

        // Same black caption layout as the bear caption, placed in sceneB's own controls list and
        // using the second-scene caption id literal of the other animal samples.
        sceneB.controls.Add(
            new Data.Properties.TextProperties {
                id = new Guid("d2058724-1ff5-416d-9328-5d8799b7f21f"),
                name = "Buffalo text",
                size = new Vector2(100, 30),
                position = new Vector3(0, -3),
                rotation = Vector3.zero,
                scale = Vector3.one,
                content = "Buffalo",
                contentDictionary = new StringDictionary {
                        {"English", "Buffalo"},
                        {"Vietnamese", "Trâu"},
                    },
                fontColor = Color.black,
                textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            }
        );
        // The buffalo model id is the same literal as the second-scene model in samples 01 to 04.
        var buffalo = new Data.Properties.ModelProperties {
                id = new Guid("ad26ba4e-9714-4dba-bec7-35ca7c9d0ae8"),
                name = "Buffalo",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Buffalo.id,
                    name = "Assets/Models/Resources/Buffalo.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };
        sceneB.controls.Add(buffalo);

        // Unlike the bears, the buffalo starts its idle through a SceneStart action with main set
        // rather than through defaultAction, so this story holds both forms. Its tap clip is Run
        // with a capital R, where the bear's is run.
        buffalo.actions = new List<ActionSystem.ControlAction> {
            new ActionSystem.ControlAction(
                ActionSystem.Trigger.TriggerType.SceneStart,
                new ActionSystem.ActionState(
                    new ActionSystem.Component.AnimationComponent {
                        animationName = "Eating",
                        playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                        main = true,
                    }
                )
            ),
            new ActionSystem.ControlAction(
                ActionSystem.Trigger.TriggerType.Tap,
                new ActionSystem.ActionState(
                    new ActionSystem.Component.MoveForwardComponent{
                        returnToOrigin = true,
                        speed = 10,
                        main = true,
                    },
                    new ActionSystem.Component.AnimationComponent {
                        animationName = "Run",
                        playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                    }
                )
            ),
        };

        // The returned story has two scenes, three models and two captions, and no audio control.
        return story;
    }
    // Karaoke
    public static Data.Properties.StoryProperties GetSampleStory10() {
        // The story id is new on every call. The languages are English and Japanese, and the timed
        // lyric dictionary below uses exactly these two keys.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Karaoke",
            languages = new List<string> {"English", "Japanese"}
        };

        // The background music asset is declared on the story so the audio control can find it by
        // BgmAudioId.
        var BgmAudioId = new Guid("09ecd974-583e-49ad-a5cc-551f428fbda8");
        // The track is a story-level asset with a literal id. The audio's assetObject and its
        // English assetDictionary entry both name it through BgmAudioId.
        story.assets.Add(new Data.Asset.AssetData {
            id = BgmAudioId,
            name = "Rokutosei",
            url = "http://203.0.113.10/media/asset/audio/rokutosei-no-yoru-aimer-2.mp3",
            type = Data.Asset.AssetType.Image,
        });
        // Wallpaper1 is added to the story and then named by id as the scene background below.
        story.assets.Add(Assets.Image.Wallpaper1);

        // The background is an ImageProperties with no id or name, stretched to fill through
        // TransformAlignment.Stretch, and its asset type comes from the .jpg extension. The scene
        // camera is set with controlable false.
        var scene = new Data.Properties.SceneProperties {
            id = new Guid("49b0c90f-53c9-4001-8a3c-ec41e34935ce"),
            name = "Karaoke scene",
            background = new Data.Properties.ImageProperties {
                transformAlignment = TransformAlignment.Stretch,
                assetObject = new Data.Asset.AssetObject(){
                    assetId = Assets.Image.Wallpaper1.id,
                    type = SupportedObjects.GetTypeFromExtension(".jpg"),
                },
            },
            camera = new Data.Properties.CameraProperties {
                controlable = false,
            },
        };
        // The scene is added to the story before any of its controls are created.
        story.scenes.Add(scene);

        // audioId is kept in a local because it is used twice: as the audio's id and as the
        // customTargetId of the SceneStart AudioComponent below.
        var audioId = new Guid("404a2be7-e309-4205-a65c-d33a35ea8597");
        // This audio object and the lyrics text below are not added to scene.controls or
        // scene.audios directly. They reach the scene only as the audio and text members of the
        // TextAudioProperties control.
        var audio = new Data.Properties.AudioProperties {
            id = audioId,
            name = "Rokutosei",
            assetObject = new Data.Asset.AssetObject {
                    assetId = BgmAudioId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
            assetDictionary = new AssetDictionary {
            {"English",
                new Data.Asset.AssetObject {
                    assetId = BgmAudioId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                }
            },
        }
        };

        // useContentDictionary is off because the timed lyric lists below supply the text, not a
        // per-language caption.
        var lyrics = new Data.Properties.TextProperties {
                id = new Guid("81a935e9-15e9-41bb-bb2b-0e130faa3c15"),
                name = "Lyrics",
                size = new Vector2(650, 215),
                fontSize = 14,
                fontColor = Color.white,
                textAlignment = TextAlignmentOptions.Left.ToTextAlignment(),
                useContentDictionary = false,
            };

        // Each TimeContent is a start time in seconds and the line shown from then on. The times
        // must rise in the same way in every language; for example, the second line shows from
        // 14.40 s until 18.44 s.
        scene.controls.Add(new Data.Properties.TextAudioProperties {
            audio = audio,
            text = lyrics,
            contentDictionary = new TimeContentDictionary {
                {"English",
                    new TimeContentList {
                        new TimeContent (0.00f, "..."),
                        new TimeContent (14.40f, "When I'm wounded"),
                        new TimeContent (18.44f, "it would make me really happy if you could gently embrace me"),
                        new TimeContent (27.70f, "When I stumble and can't stand up"),
                        new TimeContent (31.90f, "please give me some of your courage")}},
                {"Japanese",
                    new TimeContentList {
                        new TimeContent (0.00f, "..."),
                        new TimeContent (14.40f, "Kizutsuita toki wa"),
                        new TimeContent (18.44f, "sotto tsutsumi konde kuretara ureshii"),
                        new TimeContent (27.70f, "koronde tatenai toki wa"),
                        new TimeContent (31.90f, "sukoshi no yuuki wo kudasai")}},
            },
            actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                            main = true,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                            customTargetId = audioId,
                        }
                    )
                )
            }
        });

        // This image has no asset, so only its color shows. Alpha 0x80 is about half opacity, and
        // z = 1 places it behind the lyrics at z = 0.
        scene.controls.Add(new Data.Properties.ImageProperties {
            id = new Guid("e9f6fa48-a63d-47c2-9c39-3b9b2032b236"),
            position = new Vector3(0, 0, 1),
            size = new Vector2(17, 7),
            color = new Color32(0x1E, 0x71, 0x45, 0x80),
        });

        // The returned scene holds two controls: the TextAudioProperties and the coloured image.
        return story;
    }
    /// <summary>
    /// Creates every component type with default values on one SceneStart action. This exercises
    /// construction and serialization of each type.
    /// </summary>
    public static Data.Properties.StoryProperties GetSampleStory11() {
        // The story id is new on every call. The languages list names English and Vietnamese, but
        // the one text below has only an English entry in its contentDictionary.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Sample 11",
            languages = new List<string> {"English", "Vietnamese"}
        };

        // The gradient background runs diagonally between two colors and stretches over the whole
        // view.
        var scene = new Data.Properties.SceneProperties {
            id = new Guid("684a86fe-b389-40d8-8e30-bff932175650"),
            name = "Scene",
            camera = new Data.Properties.CameraProperties {
                controlable = false,
            },
            background = new Data.Properties.ImageProperties {
                transformAlignment = TransformAlignment.Stretch,
                useGradient = true,
                gradientDirection = GradientDir.DiagonalRightToLeft,
                color = new Color32(0xFD, 0xAE, 0xB3, 0xFF),
                color2 = new Color32(0xA7, 0x11, 0xB0, 0xFF),
            }
        };
        // The scene is added before the text is built; the text becomes its one control at the end
        // of the method.
        story.scenes.Add(scene);
        // The nine components come from parameterless constructors, so no customTargetId,
        // playMode, main or speed is set here, and the serialized values are whatever each
        // constructor leaves. All nine sit in one ActionState under a single SceneStart trigger on
        // the text.
        var text = new Data.Properties.TextProperties {
            id = new Guid("bca0ebc7-e1db-4982-9493-ec8941906640"),
            name = "Text",
            size = new Vector2(150, 30),
            content = "This is a scene",
            contentDictionary = new StringDictionary {
                    {"English", "This is a scene"},
                },
            fontColor = Color.black,
            textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent(),
                        new ActionSystem.Component.AnimationComponent(),
                        new ActionSystem.Component.OpenSceneComponent(),
                        new ActionSystem.Component.ShowComponent(),
                        new ActionSystem.Component.MoveForwardComponent(),
                        new ActionSystem.Component.MoveUpComponent(),
                        new ActionSystem.Component.MoveToComponent(),
                        new ActionSystem.Component.RotateComponent(),
                        new ActionSystem.Component.ScaleComponent()
                    )
                )
            }
        };
        // The text is the scene's one control. Its actions were assigned inside the initializer
        // rather than after Add, unlike the model samples.
        scene.controls.Add(text);
        return story;
    }
    /// <summary>
    /// Four scenes: two animals and two vehicles. Each scene has a fixed audio id that the start
    /// and tap actions target.
    /// </summary>
    public static Data.Properties.StoryProperties GetSampleStory04() {
        // The story id is new on every call. Four bundles are declared first, then four sound
        // assets whose ids are literals kept in locals for the matching audio controls.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Various",
            languages = new List<string> {"English", "Vietnamese"}
        };

        // The order in story.assets is the four bundles followed by the elephant, gazelle, steam
        // roller and trailer truck sounds.
        story.assets.Add(Assets.Bundle.Elephant);
        story.assets.Add(Assets.Bundle.Gazelle);
        story.assets.Add(Assets.Bundle.SteamRoller);
        story.assets.Add(Assets.Bundle.TrailerTruck);

        // The elephant sound's literal id differs from the id of Assets.Audio.Elephant, the
        // elephant audio record that sample 13 uses; this builder does not read Assets.Audio.
        var elephantSfxId = new Guid("6f34ab00-e678-4baa-bb74-3525540cae92");
        story.assets.Add(new Data.Asset.AssetData {
            id = elephantSfxId,
            name = "Elephant Sfx",
            url = "http://203.0.113.10/media/asset/audio/elephant.mp3",
            type = Data.Asset.AssetType.Image,
        });
        var gazelleSfxId = new Guid("5c3f7fa1-a86d-40ab-b3a5-25546d57dbc7");
        story.assets.Add(new Data.Asset.AssetData {
            id = gazelleSfxId,
            name = "Gazelle Sfx",
            url = "http://203.0.113.10/media/asset/audio/gazelle.mp3",
            type = Data.Asset.AssetType.Image,
        });

        // The two vehicle sounds are declared the same way as the animal sounds, each with its own
        // literal id and a single url field.
        var steamRollerSfxId = new Guid("26eeb0b4-1c86-4c4f-9bb0-5ba19d785641");
        story.assets.Add(new Data.Asset.AssetData {
            id = steamRollerSfxId,
            name = "Steam Roller Sfx",
            url = "http://203.0.113.10/media/asset/audio/car-idle.mp3",
            type = Data.Asset.AssetType.Image,
        });
        var trailerTruckSfxId = new Guid("d1566dfe-c310-4245-8d55-d078bfac4601");
        story.assets.Add(new Data.Asset.AssetData {
            id = trailerTruckSfxId,
            name = "Trailer Truck Sfx",
            url = "http://203.0.113.10/media/asset/audio/truck-hard-idle.mp3",
            type = Data.Asset.AssetType.Image,
        });
        
        // Elephant
        {
            // The elephant, gazelle and steam roller scenes reuse, scene for scene, the scene,
            // audio target, caption and model id literals of the dog, dove and dragon scenes in
            // sample 03. Only the trailer truck scene below has new literals.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("9240e215-97eb-4267-a68a-221914ab8769"),
                name = "Elephant scene",
            };
            story.scenes.Add(scene);

            // The elephant target id is the literal that sample 03 gives the dog's audio control;
            // within this story it belongs to the elephant audio control.
            var elephantSfxTargetId = new Guid("4d73ef0b-b6f3-4dbb-9a51-442c67a17987");
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = elephantSfxTargetId,
                name = "Elephant sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = elephantSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = elephantSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            // Same caption layout as the other animal scenes: y = -3, white, centred, with the
            // English and Vietnamese words.
            scene.controls.Add(new Data.Properties.TextProperties {
                id = new Guid("ab21e42f-d957-452f-b7c1-16d32c12e535"),
                name = "Elephant text",
                size = new Vector2(100, 30),
                position = new Vector3(0, -3),
                rotation = Vector3.zero,
                scale = Vector3.one,
                content = "Elephant",
                contentDictionary = new StringDictionary {
                        {"English", "Elephant"},
                        {"Vietnamese", "Voi"},
                    },
                fontColor = Color.white,
                textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            });
            // The elephant prefab path sits under the Models Resources folder like the other
            // animals and is lower-cased before it is stored.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("95381e43-10c9-4f83-a2c4-4e5db1dc5f79"),
                name = "Elephant",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Elephant.id,
                    name = "Assets/Models/Resources/Elephant.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            scene.controls.Add(model);
            
            // The elephant clips are Idle and Run. Clip names differ in case between models in
            // this file, such as the bear's run, and are passed as written.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                           customTargetId = elephantSfxTargetId,
                           playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Idle",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveForwardComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Run",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        },
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = elephantSfxTargetId,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }

        // Gazelle
        {
            // The gazelle scene is the second scene of the story and is built in the same order as
            // the elephant scene.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("7594dff8-6c22-4182-914c-012cffe144bb"),
                name = "Gazelle scene",
            };
            story.scenes.Add(scene);

            // The gazelle target id is a separate literal, so the gazelle's AudioComponents name
            // the gazelle audio control.
            var gazelleSfxTargetId = new Guid("df6911b4-ddf6-486d-9125-26eba4a87bb0");
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = gazelleSfxTargetId,
                name = "Gazelle sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = gazelleSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = gazelleSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            scene.controls.Add(
                new Data.Properties.TextProperties {
                    id = new Guid("d2058724-1ff5-416d-9328-5d8799b7f21f"),
                    name = "Gazelle text",
                    size = new Vector2(100, 30),
                    position = new Vector3(0, -3),
                    rotation = Vector3.zero,
                    scale = Vector3.one,
                    content = "Gazelle",
                    contentDictionary = new StringDictionary {
                        {"English", "Gazelle"},
                        {"Vietnamese", "Linh dương"},
                    },
                    fontColor = Color.white,
                    textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                }
            );
            // The gazelle model uses the same model id literal as the dove in sample 03.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("ad26ba4e-9714-4dba-bec7-35ca7c9d0ae8"),
                name = "Gazelle",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Gazelle.id,
                    name = "Assets/Models/Resources/Gazelle.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            scene.controls.Add(model);
            
            // The gazelle uses the same start and tap pattern as the elephant: a one-shot sound
            // with a main idle loop at SceneStart, then a main forward move, a run loop and a
            // looping sound on Tap.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                           customTargetId = gazelleSfxTargetId,
                           playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Idle",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveForwardComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Run",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        },
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = gazelleSfxTargetId,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }

        // Steam Roller
        {
            // The steam roller scene id is the dragon scene literal of sample 03, and sample 12
            // uses it again for its one scene.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("06a65f2e-6195-4b87-b028-2296eb553de0"),
                name = "Steam Roller scene",
            };
            story.scenes.Add(scene);

            // The steam roller target id is the literal that sample 03 gives the dragon audio
            // control.
            var steamRollerSfxTargetId = new Guid("b68012c2-fa05-47f2-addc-af095c60ea54");
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = steamRollerSfxTargetId,
                name = "Steam Roller sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = steamRollerSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = steamRollerSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            // The steam roller caption id is also used by the caption of sample 12.
            scene.controls.Add(
                new Data.Properties.TextProperties {
                    id = new Guid("9eaf703a-732a-4688-8c8b-55585b3c63f6"),
                    name = "Steam Roller text",
                    size = new Vector2(100, 30),
                    position = new Vector3(0, -3),
                    rotation = Vector3.zero,
                    scale = Vector3.one,
                    content = "Steam Roller",
                    contentDictionary = new StringDictionary {
                        {"English", "Steam Roller"},
                        {"Vietnamese", "Xe lu"},
                    },
                    fontColor = Color.white,
                    textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                }
            );
            // The vehicle prefabs sit under a different folder than the animals, and their paths
            // contain spaces that are kept after lower-casing.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("15085936-44a4-4351-97ab-740013700a69"),
                name = "Steam Roller",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.SteamRoller.id,
                    name = "Assets/Models/Vehicles/Resources/Steam Roller.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            scene.controls.Add(model);
            
            // The vehicle clips carry a model prefix, SteamRoller_Idle and SteamRoller_Run; sample
            // 12 names the same two clips for the same prefab.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                           customTargetId = steamRollerSfxTargetId,
                           playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "SteamRoller_Idle",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveForwardComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "SteamRoller_Run",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        },
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = steamRollerSfxTargetId,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }

        // Trailer Truck
        {
            // The trailer truck scene id is a literal that appears in no other builder in this
            // file.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("62e7e8a2-e0f9-42cd-be90-222516b1356d"),
                name = "Trailer Truck scene",
            };
            story.scenes.Add(scene);

            // The trailer truck target id is also new, so this scene's audio control id is not
            // shared with any other sample.
            var trailerTruckSfxTargetId = new Guid("a5d19e7f-30a0-4e42-9949-c02be12dd575");
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = trailerTruckSfxTargetId,
                name = "Trailer Truck sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = trailerTruckSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = trailerTruckSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            // The caption id here is new as well, unlike the first three captions of this story.
            scene.controls.Add(
                new Data.Properties.TextProperties {
                    id = new Guid("e7b26c5c-602b-41e1-9d1f-a8625bf83dec"),
                    name = "Trailer Truck text",
                    size = new Vector2(100, 30),
                    position = new Vector3(0, -3),
                    rotation = Vector3.zero,
                    scale = Vector3.one,
                    content = "Trailer Truck",
                    contentDictionary = new StringDictionary {
                        {"English", "Trailer Truck"},
                        {"Vietnamese", "Xe moóc kéo"},
                    },
                    fontColor = Color.white,
                    textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                }
            );
            // The trailer truck model id is new too, so all four ids of this scene (scene, audio
            // target, caption and model) are literals found in no other builder.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("c7d60bf9-e591-44d5-bbe6-5ed1c17f18ec"),
                name = "Trailer Truck",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.TrailerTruck.id,
                    name = "Assets/Models/Vehicles/Resources/Trailer Truck.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            scene.controls.Add(model);
            
            // The trailer truck clip names, trailer truck_idle and trailer truck_running, are
            // lower case and contain a space; they are passed as written, like the other clip
            // names.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                           customTargetId = trailerTruckSfxTargetId,
                           playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "trailer truck_idle",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveForwardComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "trailer truck_running",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        },
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = trailerTruckSfxTargetId,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }
        
        // The returned story has four scenes in the order elephant, gazelle, steam roller, trailer
        // truck, each with an audio control, a caption and a model.
        return story;
    }
    /// <summary>
    /// Steam roller with no sound. The idle is set as the default action and tapping moves it
    /// forward with the run animation.
    /// </summary>
    public static Data.Properties.StoryProperties GetSampleStory12() {
        // The story id is new on every call. The single scene reuses the steam roller scene,
        // caption and model id literals of sample 04.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Steam Roller",
            languages = new List<string> {"English", "Vietnamese"}
        };

        // SteamRoller is the one asset; this story declares no sound and no audio control.
        story.assets.Add(Assets.Bundle.SteamRoller);
        
        var scene = new Data.Properties.SceneProperties {
            id = new Guid("06a65f2e-6195-4b87-b028-2296eb553de0"),
            name = "Steam Roller scene",
        };
        story.scenes.Add(scene);

        // Same caption as the steam roller scene in sample 04, with the same id, words and white
        // font.
        scene.controls.Add(
            new Data.Properties.TextProperties {
                id = new Guid("9eaf703a-732a-4688-8c8b-55585b3c63f6"),
                name = "Steam Roller text",
                size = new Vector2(100, 30),
                position = new Vector3(0, -3),
                rotation = Vector3.zero,
                scale = Vector3.one,
                content = "Steam Roller",
                contentDictionary = new StringDictionary {
                    {"English", "Steam Roller"},
                    {"Vietnamese", "Xe lu"},
                },
                fontColor = Color.white,
                textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            }
        );
        var model = new Data.Properties.ModelProperties {
            id = new Guid("15085936-44a4-4351-97ab-740013700a69"),
            name = "Steam Roller",
            rotation = new Vector3(0f, -90f, 0f),
            assetObject = new Data.Asset.AssetObject {
                assetId = Assets.Bundle.SteamRoller.id,
                name = "Assets/Models/Vehicles/Resources/Steam Roller.prefab".ToLower(),
                type = SupportedObjects.GetTypeFromExtension(".prefab"),
            },
        };

        // The model is added before its default and tap actions are assigned through the model
        // local.
        scene.controls.Add(model);
        
        // The idle clip is set through defaultAction without a main flag, where sample 04 starts
        // the same clip through a SceneStart action marked main. The components list is filled by
        // a collection initializer, so DefaultControlAction must create the list itself.
        model.defaultAction = new ActionSystem.DefaultControlAction {
            components = {
                new ActionSystem.Component.AnimationComponent {
                    animationName = "SteamRoller_Idle",
                    playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                },
            },
        };
        // The tap state matches sample 04's steam roller tap state without its AudioComponent: a
        // main forward move at speed 10 with returnToOrigin, plus the looping SteamRoller_Run
        // clip.
        model.actions = new List<ActionSystem.ControlAction> {
            new ActionSystem.ControlAction(
                ActionSystem.Trigger.TriggerType.Tap,
                new ActionSystem.ActionState(
                    new ActionSystem.Component.MoveForwardComponent{
                        returnToOrigin = true,
                        speed = 10,
                        main = true,
                    },
                    new ActionSystem.Component.AnimationComponent {
                        animationName = "SteamRoller_Run",
                        playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                    }
                )
            ),
        };

        // The returned story has one scene with two controls, the caption and the model.
        return story;
    }
    /// <summary>
    /// Image controls instead of models. Only the tiger is movable.
    /// </summary>
    public static Data.Properties.StoryProperties GetSampleStory05() {
        // The story id is new on every call. The two scenes reuse the first two scene and caption
        // id literals of the animal samples, and the images reuse their model id literals.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Tiger & Whale",
            languages = new List<string> {"English", "Vietnamese"}
        };

        // Both image assets are declared up front. Tiger is named by the first scene's image and
        // Whale by the second's.
        story.assets.Add(Assets.Image.Tiger);
        story.assets.Add(Assets.Image.Whale);

        var scene = new Data.Properties.SceneProperties {
            id = new Guid("9240e215-97eb-4267-a68a-221914ab8769"),
            name = "Tiger scene",
        };
        story.scenes.Add(scene);

        // The tiger caption sets no fontColor, so it keeps the TextProperties default, while the
        // captions of samples 00 to 04 set one explicitly.
        scene.controls.Add(
            new Data.Properties.TextProperties {
                id = new Guid("ab21e42f-d957-452f-b7c1-16d32c12e535"),
                name = "Tiger text",
                size = new Vector2(100, 30),
                position = new Vector3(0, -3),
                rotation = Vector3.zero,
                scale = Vector3.one,
                content = "Tiger",
                contentDictionary = new StringDictionary {
                        {"English", "Tiger"},
                        {"Vietnamese", "Hổ"},
                    },
                textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            }
        );
            
        // The image is 3 by 3 at its default position. Its assetObject and its English
        // assetDictionary entry both name Assets.Image.Tiger.id, with the type taken from the .png
        // extension.
        var tiger = new Data.Properties.ImageProperties {
                id = new Guid("95381e43-10c9-4f83-a2c4-4e5db1dc5f79"),
                name = "Tiger",
                size = new Vector2(3, 3),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Image.Tiger.id,
                    type = SupportedObjects.GetTypeFromExtension(".png"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = Assets.Image.Tiger.id,
                            type = SupportedObjects.GetTypeFromExtension(".png"),
                        }
                    }
                },
                movable = true,
            };
        // The tiger image is the second control of the first scene, after its caption.
        scene.controls.Add(tiger);

        // Whale
        {
            // The whale scene is built inside a block, so its locals stay private to it, but it
            // still joins the story through story.scenes.Add and comes second.
            var scene2 = new Data.Properties.SceneProperties {
                id = new Guid("7594dff8-6c22-4182-914c-012cffe144bb"),
                name = "Whale scene",
            };
            story.scenes.Add(scene2);

            // The whale caption, like the tiger caption, leaves fontColor at its default.
            scene2.controls.Add(
                new Data.Properties.TextProperties {
                    id = new Guid("d2058724-1ff5-416d-9328-5d8799b7f21f"),
                    name = "Whale text",
                    size = new Vector2(100, 30),
                    position = new Vector3(0, -3),
                    rotation = Vector3.zero,
                    scale = Vector3.one,
                    content = "Whale",
                    contentDictionary = new StringDictionary {
                            {"English", "Whale"},
                            {"Vietnamese", "Cá voi"},
                        },
                    textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                }
            );
                
            // The whale image has the same size and asset pattern as the tiger image but no
            // movable flag.
            var whale = new Data.Properties.ImageProperties {
                    id = new Guid("ad26ba4e-9714-4dba-bec7-35ca7c9d0ae8"),
                    name = "Whale",
                    size = new Vector2(3, 3),
                    assetObject = new Data.Asset.AssetObject {
                        assetId = Assets.Image.Whale.id,
                        type = SupportedObjects.GetTypeFromExtension(".png"),
                    },
                    assetDictionary = new AssetDictionary {
                        {"English",
                            new Data.Asset.AssetObject {
                                assetId = Assets.Image.Whale.id,
                                type = SupportedObjects.GetTypeFromExtension(".png"),
                            }
                        }
                    },
                };
            scene2.controls.Add(whale);
        }

        // The returned story has two scenes, each holding a caption and an image, and no actions.
        return story;
    }
    // Flip cards
    public static Data.Properties.StoryProperties GetSampleStory06() {
        // The story id is new on every call. One scene holds two flip cards, and the card faces
        // are held in each card's frontControls and backControls lists, not in scene.controls.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Flip cards",
            languages = new List<string> {"English", "Vietnamese"}
        };

        story.assets.Add(Assets.Image.Tiger);
        story.assets.Add(Assets.Image.Whale);

        // This scene id is also used for the matching board scenes of samples 08 and 09. Camera
        // control is turned off through controlable false.
        var scene = new Data.Properties.SceneProperties {
            id = new Guid("0a24af65-8e8c-45b9-a8cf-63d607ee17dd"),
            name = "Flip card scene",
            camera = new Data.Properties.CameraProperties {
                controlable = false,
            }
        };
        story.scenes.Add(scene);

        // Tiger
        {
            // The tiger card is at x = 2 with flipClockwise false. The whale card below sits at x
            // = -2, leaves flipClockwise unset and sets upsideDown instead. Both cards use a gray
            // back colour and the same front colour.
            var tigerCard = new Data.Properties.FlipCardProperties {
                id = new Guid("035f4cef-1636-423f-a5e6-51884f172404"),
                name = "Flip card A",
                position = new Vector3(2, 0, 0),
                flipClockwise = false,
                backColor = Color.gray,
                frontColor = new Color32(0xDC, 0xDC, 0xDC, 0xFF),
            };
            // The card is added to the scene before its face lists are assigned through the
            // tigerCard local.
            scene.controls.Add(tigerCard);

            // Front and back controls are positioned in world space so they follow the card as it
            // turns.
            tigerCard.frontControls = new List<Data.Properties.ObjectProperties> {
                new Data.Properties.ImageProperties {
                    // The front image keeps the id literal that sample 05 gives its tiger image,
                    // and its size is 2 by 2 instead of 3 by 3.
                    worldSpace = true,
                    id = new Guid("95381e43-10c9-4f83-a2c4-4e5db1dc5f79"),
                    name = "Tiger",
                    size = new Vector2(2, 2),
                    assetObject = new Data.Asset.AssetObject {
                        assetId = Assets.Image.Tiger.id,
                        type = SupportedObjects.GetTypeFromExtension(".png"),
                    },
                    assetDictionary = new AssetDictionary {
                        {"English",
                            new Data.Asset.AssetObject {
                                assetId = Assets.Image.Tiger.id,
                                type = SupportedObjects.GetTypeFromExtension(".png"),
                            }
                        }
                    }
                },
            };

            // The back shows the tiger caption with the id and words of sample 05's tiger caption,
            // but with a white font and no position set.
            tigerCard.backControls = new List<Data.Properties.ObjectProperties> {
                new Data.Properties.TextProperties {
                    worldSpace = true,
                    id = new Guid("ab21e42f-d957-452f-b7c1-16d32c12e535"),
                    name = "Tiger text",
                    size = new Vector2(100, 30),
                    rotation = Vector3.zero,
                    scale = Vector3.one,
                    content = "Tiger",
                    contentDictionary = new StringDictionary {
                            {"English", "Tiger"},
                            {"Vietnamese", "Hổ"},
                        },
                    fontColor = Color.white,
                    textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                },
            };
        }

        // Whale
        {
            // upsideDown is set on this card and not on the tiger card.
            var whaleCard = new Data.Properties.FlipCardProperties {
                id = new Guid("b210ce21-8b1d-45fa-8dff-380da16768e0"),
                name = "Flip card A",
                position = new Vector3(-2, 0, 0),
                backColor = Color.gray,
                frontColor = new Color32(0xDC, 0xDC, 0xDC, 0xFF),
                upsideDown = true,
            };
            // The whale card is added after the tiger card, so it is the second control of the
            // scene.
            scene.controls.Add(whaleCard);

            whaleCard.frontControls = new List<Data.Properties.ObjectProperties> {
                new Data.Properties.ImageProperties {
                    // The whale front image keeps the id literal of sample 05's whale image.
                    worldSpace = true,
                    id = new Guid("ad26ba4e-9714-4dba-bec7-35ca7c9d0ae8"),
                    name = "Whale",
                    size = new Vector2(2, 2),
                    assetObject = new Data.Asset.AssetObject {
                        assetId = Assets.Image.Whale.id,
                        type = SupportedObjects.GetTypeFromExtension(".png"),
                    },
                    assetDictionary = new AssetDictionary {
                        {"English",
                            new Data.Asset.AssetObject {
                                assetId = Assets.Image.Whale.id,
                                type = SupportedObjects.GetTypeFromExtension(".png"),
                            }
                        }
                    }
                },
            };

            whaleCard.backControls = new List<Data.Properties.ObjectProperties> {
                new Data.Properties.TextProperties {
                    // The whale back text keeps the id literal of sample 05's whale caption.
                    worldSpace = true,
                    id = new Guid("d2058724-1ff5-416d-9328-5d8799b7f21f"),
                    name = "Whale text",
                    size = new Vector2(100, 30),
                    rotation = Vector3.zero,
                    scale = Vector3.one,
                    content = "Whale",
                    contentDictionary = new StringDictionary {
                            {"English", "Whale"},
                            {"Vietnamese", "Cá voi"},
                        },
                    fontColor = Color.white,
                    textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                },
            };
        }

        // The returned story has one scene with two cards, each card carrying one front image and
        // one back text.
        return story;
    }
    // Backgrounds
    public static Data.Properties.StoryProperties GetSampleStory07() {
        // The story id is new on every call. The two scenes hold the two background forms used in
        // this file: a two-colour gradient set field by field, and an image stretched from an
        // asset.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Backgrounds",
            languages = new List<string> {"English", "Vietnamese"}
        };

        // Wallpaper1 is the one asset, named by the second scene's background.
        story.assets.Add(Assets.Image.Wallpaper1);

        var scene = new Data.Properties.SceneProperties {
            id = new Guid("ebca5f08-6b0b-4159-bc10-196891c520ee"),
            name = "Background color scene",
            camera = new Data.Properties.CameraProperties {
                controlable = false,
            },
            background = new Data.Properties.ImageProperties {
                transformAlignment = TransformAlignment.Stretch,
            },
        };
        // These lines run after the object initializer, so they write into the background created
        // just above.
        scene.background.useGradient = true;
        // The direction is DiagonalLeftToRight here, where sample 11 uses DiagonalRightToLeft with
        // the same two colours.
        scene.background.gradientDirection = GradientDir.DiagonalLeftToRight;
        scene.background.color = new Color32(0xFD, 0xAE, 0xB3, 0xFF);
        scene.background.color2 = new Color32(0xA7, 0x11, 0xB0, 0xFF);
        // The gradient scene is added after its background fields are set, and it comes first in
        // story.scenes.
        story.scenes.Add(scene);

        // The wallpaper scene is built inline inside Add. Its background names Wallpaper1 by id
        // and takes its type from the .jpg extension, as in the karaoke scene.
        story.scenes.Add(new Data.Properties.SceneProperties {
            id = new Guid("5144d145-6f02-47a7-82fb-eb696f101530"),
            name = "Wallpaper scene",
            background = new Data.Properties.ImageProperties {
                transformAlignment = TransformAlignment.Stretch,
                assetObject = new Data.Asset.AssetObject(){
                    assetId = Assets.Image.Wallpaper1.id,
                    type = SupportedObjects.GetTypeFromExtension(".jpg"),
                },
            },
            camera = new Data.Properties.CameraProperties {
                controlable = false,
            },
        });

        // The returned story has two scenes with backgrounds and no controls.
        return story;
    }
    // Matching board
    public static Data.Properties.StoryProperties GetSampleStory08() {
        // The story id is new on every call. It builds a 3 by 4 board of flip cards, whose pairs
        // are recorded by card id in matchingPairs, plus a caption that the board's MatchAll
        // action shows.
        var storyId = Guid.NewGuid();

        // English is the one language, and every text below has only an English contentDictionary
        // entry.
        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Matching 3x4",
            languages = new List<string> {"English"}
        };

        story.assets.Add(Assets.Image.Tiger);
        story.assets.Add(Assets.Image.Whale);

        var scene = new Data.Properties.SceneProperties {
            id = new Guid("0a24af65-8e8c-45b9-a8cf-63d607ee17dd"),
            name = "Matching board scene",
            camera = new Data.Properties.CameraProperties {
                controlable = false,
            }
        };
        // This replaces the camera set in the initializer with an equal one.
        scene.camera = new Data.Properties.CameraProperties {
            controlable = false,
        };
        // Writing background.color here assumes the scene already holds a background object, since
        // none is set in the initializer.
        scene.background.color = new Color32(6, 168, 157, 255);
        // The board scene is added first; the empty second scene follows it.
        story.scenes.Add(scene);
        // A second empty scene with a new id on each call.
        story.scenes.Add(new Data.Properties.SceneProperties {
            id = Guid.NewGuid(),
            name = "Other scene",
        });

        // completedTextId is shared by the caption and by the board's ShowComponent, which names
        // it as customTargetId. The same literal is the second-scene caption id in samples 00 to
        // 05.
        var completedTextId = new Guid("d2058724-1ff5-416d-9328-5d8799b7f21f");
        // The caption sits at z = -1 with a yellow font. It is a plain scene control; its showing
        // and hiding are left to the board's action.
        scene.controls.Add(
            new Data.Properties.TextProperties {
                id = completedTextId,
                name = "Completed text",
                size = new Vector2(100, 30),
                position = new Vector3(0, 0, -1),
                content = "Completed",
                contentDictionary = new StringDictionary {
                        {"English", "Completed"},
                    },
                fontColor = Color.yellow,
                textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            }
        );

        // size.total gives the card count that the loop below fills.
        var size = new Checkerboard.Size(3,4);
        // MatchAll fires once every pair in matchingPairs is matched. hideOnStop hides the text
        // again when the action stops.
        var checkerboard = new Data.Properties.MatchingBoardProperties {
            id = new Guid("23d6cdae-e3de-411d-bcd8-220f6d71a901"),
            name = "Matching board",
            size = size,
            spacing = new Vector2(0.1f, 0.1f),
            controls = new List<Data.Properties.FlipCardProperties>(),
            actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.MatchAll,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.ShowComponent {
                            customTargetId = completedTextId,
                            hideOnStop = true,
                        }
                    )
                ),
            },
        };
        // The board is added to the scene before its cards exist; the loop below fills the
        // controls list created in the initializer.
        scene.controls.Add(checkerboard);

        // matchingPairs is set to an empty list after the initializer and gains one pair for every
        // two cards.
        checkerboard.matchingPairs = new List<GuidPair>();
        // matchId starts at 1 so the back text reads 1, 2, 3 and so on. Starting at 0 would also
        // swap which picture the first pair gets, because of the parity test below.
        var matchId = 1;
        // total is read once into a local, so the loop bound is fixed before any card is added to
        // the board.
        var total = size.total;
        
        // A new GuidPair is started after each pair is added, so each pair begins empty.
        var pair = new GuidPair();
        // The loop is 1-based so odd i fills pair.a and even i fills pair.b. Cards i and i+1 (i
        // odd) always share one matchId and form one pair. With a total of 4: cards 1 and 2 get
        // matchId 1, and cards 3 and 4 get matchId 2.
        for (var i = 1; i <= total; i++) {
            // The card id is random. It is stored in the card and in pair.a or pair.b further
            // down, which is how a pair refers to its two cards.
            var cardId = Guid.NewGuid();

            // The card kind follows matchId, not i. An odd matchId gives a whale card and an even
            // one gives a tiger card, so both cards of a pair always show the same picture. With a
            // total of 12, the pairs alternate whale, tiger, whale, tiger, whale, tiger.
            if (matchId % 2 == 0) {
                // flipOnTap is off so the board, not the card, decides when a card turns.
                var tigerCard = new Data.Properties.FlipCardProperties {
                    id = cardId,
                    name = "1",
                    flipOnTap = false,
                    backColor = Color.gray,
                    frontColor = new Color32(0xDC, 0xDC, 0xDC, 0xFF),
                    upsideDown = true,
                };

                // The card is added to the board before its face lists are assigned through the
                // tigerCard local.
                checkerboard.controls.Add(tigerCard);

                // The front image id is random for each card, unlike the flip card sample, whose
                // face controls reuse literal ids.
                tigerCard.frontControls = new List<Data.Properties.ObjectProperties> {
                    new Data.Properties.ImageProperties {
                        worldSpace = true,
                        id = Guid.NewGuid(),
                        name = "Tiger",
                        size = new Vector2(2, 2),
                        assetObject = new Data.Asset.AssetObject {
                            assetId = Assets.Image.Tiger.id,
                            type = SupportedObjects.GetTypeFromExtension(".png"),
                        },
                        assetDictionary = new AssetDictionary {
                            {"English",
                                new Data.Asset.AssetObject {
                                    assetId = Assets.Image.Tiger.id,
                                    type = SupportedObjects.GetTypeFromExtension(".png"),
                                }
                            }
                        }
                    },
                };

                // The back text shows matchId through string.Format; for the second pair, content
                // and the English entry both hold the string 2.
                tigerCard.backControls = new List<Data.Properties.ObjectProperties> {
                    new Data.Properties.TextProperties {
                        worldSpace = true,
                        id = Guid.NewGuid(),
                        name = "Tiger text",
                        size = new Vector2(100, 30),
                        content = string.Format("{0}", matchId),
                        contentDictionary = new StringDictionary {
                                {"English", string.Format("{0}", matchId)},
                            },
                        fontColor = Color.white,
                        textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                    },
                };
            } else {
                // The whale card matches the tiger card's flipOnTap false, colours and upsideDown
                // true, with its own name and the whale picture on the front.
                var whaleCard = new Data.Properties.FlipCardProperties {
                    id = cardId,
                    name = "3",
                    backColor = Color.gray,
                    flipOnTap = false,
                    frontColor = new Color32(0xDC, 0xDC, 0xDC, 0xFF),
                    upsideDown = true,
                };
                
                checkerboard.controls.Add(whaleCard);

                whaleCard.frontControls = new List<Data.Properties.ObjectProperties> {
                    new Data.Properties.ImageProperties {
                        worldSpace = true,
                        id = Guid.NewGuid(),
                        name = "Whale",
                        size = new Vector2(2, 2),
                        assetObject = new Data.Asset.AssetObject {
                            assetId = Assets.Image.Whale.id,
                            type = SupportedObjects.GetTypeFromExtension(".png"),
                        },
                        assetDictionary = new AssetDictionary {
                            {"English",
                                new Data.Asset.AssetObject {
                                    assetId = Assets.Image.Whale.id,
                                    type = SupportedObjects.GetTypeFromExtension(".png"),
                                }
                            }
                        }
                    },
                };

                // The whale back text is sized 10 by 3 and sets zero rotation and unit scale,
                // while the tiger back text is sized 100 by 30 and sets neither.
                whaleCard.backControls = new List<Data.Properties.ObjectProperties> {
                    new Data.Properties.TextProperties {
                        worldSpace = true,
                        id = Guid.NewGuid(),
                        name = "Whale text",
                        size = new Vector2(10, 3f),
                        rotation = Vector3.zero,
                        scale = Vector3.one,
                        content = string.Format("{0}", matchId),
                        contentDictionary = new StringDictionary {
                                {"English", string.Format("{0}", matchId)},
                            },
                        fontColor = Color.white,
                        textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                    },
                };
            }

            // A pair is added to matchingPairs only after its b side is set. If total were odd,
            // the last card would get only pair.a and never be added as a pair.
            if (i % 2 != 0) {
                // On odd i only the first card of the pair is recorded, and nothing is added to
                // matchingPairs yet.
                pair.a = cardId;
            } else {
                // On even i the pair gets its second card and is stored.
                pair.b = cardId;
                checkerboard.matchingPairs.Add(pair);
                // A fresh GuidPair is made here, after the Add, so the next odd i writes pair.a
                // into a new object and leaves the stored pair as it was.
                pair = new GuidPair();

                // matchId advances only after a pair is closed. The number shown on a card's back
                // is therefore the pair's index, starting at 1.
                matchId += 1;
            }
        }
        
        // The returned story has two scenes: the board scene with the caption and the board, and
        // an empty scene.
        return story;
    }
    // Matching board
    public static Data.Properties.StoryProperties GetSampleStory09() {
        // The story id is new on every call. The board is built as in sample 08 on a 2 by 2 grid,
        // and the MatchAll state names a particle control as well as the caption.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Matching 2x2",
            languages = new List<string> {"English"}
        };

        story.assets.Add(Assets.Image.Tiger);
        story.assets.Add(Assets.Image.Whale);
        // MagicPoof is the one bundle in this story; the particle control names it by id and by a
        // lower-cased prefab path.
        story.assets.Add(Assets.Bundle.MagicPoof);

        // The scene id is the same literal as the 3x4 board scene.
        var scene = new Data.Properties.SceneProperties {
            id = new Guid("0a24af65-8e8c-45b9-a8cf-63d607ee17dd"),
            name = "Matching board scene",
            camera = new Data.Properties.CameraProperties {
                controlable = false,
            }
        };
        // As in sample 08, the camera set in the initializer is replaced with another that has
        // controlable false.
        scene.camera = new Data.Properties.CameraProperties {
            controlable = false,
        };
        // The background colour is written before the scene is added to the story, as in sample
        // 08.
        scene.background.color = new Color32(6, 168, 157, 255);
        // This story has one scene; unlike sample 08, no empty second scene is added.
        story.scenes.Add(scene);

        // Unlike sample 08, the completed caption here has a literal id of its own.
        var completedTextId = new Guid("450ab7b4-9381-4e2f-bf5c-82996ada6f2f");
        scene.controls.Add(
            new Data.Properties.TextProperties {
                id = completedTextId,
                name = "Completed text",
                size = new Vector2(100, 30),
                position = new Vector3(0, 0, -1),
                content = "Completed",
                contentDictionary = new StringDictionary {
                        {"English", "Completed"},
                    },
                fontColor = Color.yellow,
                textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            }
        );

        // magicPoofId is kept in a local so the second ShowComponent can name the particle
        // control.
        var magicPoofId = new Guid("9c5e1bf7-a768-4efd-aaa6-8f02dcc5c5fb");
        // The particle control is at z = -1, in front of the board. It stays hidden until the
        // MatchAll action shows it.
        scene.controls.Add(new Data.Properties.ParticleProperties {
            id = magicPoofId,
            name = "Magic Poof",
            position = new Vector3(0, 0, -1),
            assetObject = new Data.Asset.AssetObject (){
                assetId = Assets.Bundle.MagicPoof.id, 
                name = "Assets/JMO Assets/_Prefabs/MagicPoof.prefab".ToLower(),
                type = SupportedObjects.GetTypeFromExtension(".prefab"),
            },
        });

        // Size(2,2) feeds the board's size field and, through size.total, the loop bound.
        var size = new Checkerboard.Size(2,2);
        // Both ShowComponents sit in one ActionState under the single MatchAll trigger, and both
        // set hideOnStop; one names the caption and one the particle control.
        var checkerboard = new Data.Properties.MatchingBoardProperties {
            id = new Guid("23d6cdae-e3de-411d-bcd8-220f6d71a901"),
            name = "Matching board",
            size = size,
            spacing = new Vector2(0.1f, 0.1f),
            controls = new List<Data.Properties.FlipCardProperties>(),
            actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.MatchAll,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.ShowComponent {
                            customTargetId = completedTextId,
                            hideOnStop = true,
                        },
                        new ActionSystem.Component.ShowComponent {
                            customTargetId = magicPoofId,
                            hideOnStop = true,
                        }
                    )
                ),
            },
        };
        scene.controls.Add(checkerboard);

        // matchingPairs starts empty and gets one GuidPair for each closed pair.
        checkerboard.matchingPairs = new List<GuidPair>();
        // matchId starts at 1, so the first pair is a whale pair, as in sample 08.
        var matchId = 1;
        var total = size.total;
        
        var pair = new GuidPair();
        for (var i = 1; i <= total; i++) {
            // Each card and each of its child controls gets Guid.NewGuid, so the board's ids
            // differ on every call to this method.
            var cardId = Guid.NewGuid();

            // Same parity rule as the 3x4 board. With a total of 4, whale cards 1 and 2 form pair
            // 1 and tiger cards 3 and 4 form pair 2.
            if (matchId % 2 == 0) {
                // The tiger card settings match the 3x4 board: flipOnTap false, gray back and
                // upsideDown true.
                var tigerCard = new Data.Properties.FlipCardProperties {
                    id = cardId,
                    name = "1",
                    flipOnTap = false,
                    backColor = Color.gray,
                    frontColor = new Color32(0xDC, 0xDC, 0xDC, 0xFF),
                    upsideDown = true,
                };

                checkerboard.controls.Add(tigerCard);

                tigerCard.frontControls = new List<Data.Properties.ObjectProperties> {
                    new Data.Properties.ImageProperties {
                        worldSpace = true,
                        id = Guid.NewGuid(),
                        name = "Tiger",
                        size = new Vector2(2, 2),
                        assetObject = new Data.Asset.AssetObject {
                            assetId = Assets.Image.Tiger.id,
                            type = SupportedObjects.GetTypeFromExtension(".png"),
                        },
                        assetDictionary = new AssetDictionary {
                            {"English",
                                new Data.Asset.AssetObject {
                                    assetId = Assets.Image.Tiger.id,
                                    type = SupportedObjects.GetTypeFromExtension(".png"),
                                }
                            }
                        }
                    },
                };

                // The back text shows matchId through string.Format in both content and the
                // English entry.
                tigerCard.backControls = new List<Data.Properties.ObjectProperties> {
                    new Data.Properties.TextProperties {
                        worldSpace = true,
                        id = Guid.NewGuid(),
                        name = "Tiger text",
                        size = new Vector2(100, 30),
                        content = string.Format("{0}", matchId),
                        contentDictionary = new StringDictionary {
                                {"English", string.Format("{0}", matchId)},
                            },
                        fontColor = Color.white,
                        textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                    },
                };
            } else {
                var whaleCard = new Data.Properties.FlipCardProperties {
                    id = cardId,
                    name = "3",
                    backColor = Color.gray,
                    flipOnTap = false,
                    frontColor = new Color32(0xDC, 0xDC, 0xDC, 0xFF),
                    upsideDown = true,
                };
                
                checkerboard.controls.Add(whaleCard);

                whaleCard.frontControls = new List<Data.Properties.ObjectProperties> {
                    new Data.Properties.ImageProperties {
                        worldSpace = true,
                        id = Guid.NewGuid(),
                        name = "Whale",
                        size = new Vector2(2, 2),
                        assetObject = new Data.Asset.AssetObject {
                            assetId = Assets.Image.Whale.id,
                            type = SupportedObjects.GetTypeFromExtension(".png"),
                        },
                        assetDictionary = new AssetDictionary {
                            {"English",
                                new Data.Asset.AssetObject {
                                    assetId = Assets.Image.Whale.id,
                                    type = SupportedObjects.GetTypeFromExtension(".png"),
                                }
                            }
                        }
                    },
                };

                // Here the whale back text is sized 100 by 30, where the 3x4 board sizes it 10 by
                // 3.
                whaleCard.backControls = new List<Data.Properties.ObjectProperties> {
                    new Data.Properties.TextProperties {
                        worldSpace = true,
                        id = Guid.NewGuid(),
                        name = "Whale text",
                        size = new Vector2(100, 30),
                        rotation = Vector3.zero,
                        scale = Vector3.one,
                        content = string.Format("{0}", matchId),
                        contentDictionary = new StringDictionary {
                                {"English", string.Format("{0}", matchId)},
                            },
                        fontColor = Color.white,
                        textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                    },
                };
            }

            // Odd i opens a pair and even i closes and stores it, so the pair count is total / 2.
            if (i % 2 != 0) {
                // The first card of the pair is recorded on odd i.
                pair.a = cardId;
            } else {
                pair.b = cardId;
                // The pair is stored only once pair.b is set.
                checkerboard.matchingPairs.Add(pair);
                // pair is replaced after the Add, so the next card starts a new pair.
                pair = new GuidPair();

                // matchId goes up once for each closed pair, so after the loop it is one more than
                // the number of pairs.
                matchId += 1;
            }
        }
        
        // The returned story has one scene holding the caption, the particle control and the
        // board.
        return story;
    }
    /// <summary>
    /// Two animal scenes with fixed sfx and control ids that match those used in other samples.
    /// </summary>
    public static Data.Properties.StoryProperties GetSampleStory02() {
        // The story id is new on every call. The cat and cheetah scenes use the same structure and
        // id literals as the dog and dove scenes of sample 03.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Cat & Cheetah",
            languages = new List<string> {"English", "Vietnamese"}
        };

        story.assets.Add(Assets.Bundle.Cat);
        story.assets.Add(Assets.Bundle.Cheetah);

        // The two sound ids are literals kept in locals for the audio controls of the two scenes.
        var catSfxId = new Guid("70ee9bca-21fa-416e-a9cf-ff23cafb7e1f");
        story.assets.Add(new Data.Asset.AssetData {
            id = catSfxId,
            name = "Cat Sfx",
            url = "http://203.0.113.10/media/asset/audio/cat.mp3",
            type = Data.Asset.AssetType.Image,
        });
        var cheetahSfxId = new Guid("68fb65f8-4d5c-4948-b433-0f71ed03097d");
        story.assets.Add(new Data.Asset.AssetData {
            id = cheetahSfxId,
            name = "Cheetah Sfx",
            url = "http://203.0.113.10/media/asset/audio/cheetah.mp3",
            type = Data.Asset.AssetType.Image,
        });
        
        // Cat
        {
            // The cat scene id is the first-scene literal shared with samples 00, 01, 03, 04 and
            // 05.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("9240e215-97eb-4267-a68a-221914ab8769"),
                name = "Cat scene",
            };
            story.scenes.Add(scene);

            // The cat target id is the literal of the dog audio control in sample 03 and of the
            // elephant audio control in sample 04; within this story it belongs to the cat audio
            // control.
            var catSfxTargetId = new Guid("4d73ef0b-b6f3-4dbb-9a51-442c67a17987");
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = catSfxTargetId,
                name = "Cat sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = catSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = catSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            // The caption follows the common layout: y = -3, white, centred, with the English and
            // Vietnamese words.
            scene.controls.Add(new Data.Properties.TextProperties {
                id = new Guid("ab21e42f-d957-452f-b7c1-16d32c12e535"),
                name = "Cat text",
                size = new Vector2(100, 30),
                position = new Vector3(0, -3),
                rotation = Vector3.zero,
                scale = Vector3.one,
                content = "Cat",
                contentDictionary = new StringDictionary {
                        {"English", "Cat"},
                        {"Vietnamese", "Mèo"},
                    },
                fontColor = Color.white,
                textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            });
            // The cat model takes the first-scene model id literal used by the dog, elephant and
            // bear models of other samples.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("95381e43-10c9-4f83-a2c4-4e5db1dc5f79"),
                name = "Cat",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Cat.id,
                    name = "Assets/Models/Resources/Cat.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            scene.controls.Add(model);
            
            // The cat clips are Idle and Run. The start sound plays once under the main idle loop;
            // the tap sound loops alongside the main forward move and the run loop.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                           customTargetId = catSfxTargetId,
                           playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Idle",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveForwardComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Run",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        },
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = catSfxTargetId,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }

        // Cheetah
        {
            // The cheetah scene id is the second-scene literal shared with the other animal
            // samples.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("7594dff8-6c22-4182-914c-012cffe144bb"),
                name = "Cheetah scene",
            };
            story.scenes.Add(scene);

            // The cheetah target id differs from the cat's, so the AudioComponents of each scene
            // name their own audio control.
            var cheetahSfxTargetId = new Guid("df6911b4-ddf6-486d-9125-26eba4a87bb0");
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = cheetahSfxTargetId,
                name = "Cheetah sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = cheetahSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = cheetahSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            scene.controls.Add(
                new Data.Properties.TextProperties {
                    id = new Guid("d2058724-1ff5-416d-9328-5d8799b7f21f"),
                    name = "Cheetah text",
                    size = new Vector2(100, 30),
                    position = new Vector3(0, -3),
                    rotation = Vector3.zero,
                    scale = Vector3.one,
                    content = "Cheetah",
                    contentDictionary = new StringDictionary {
                        {"English", "Cheetah"},
                        {"Vietnamese", "Báo Gê-pa"},
                    },
                    fontColor = Color.white,
                    textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                }
            );
            // The cheetah model takes the second-scene model id literal.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("ad26ba4e-9714-4dba-bec7-35ca7c9d0ae8"),
                name = "Cheetah",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Cheetah.id,
                    name = "Assets/Models/Resources/Cheetah.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            scene.controls.Add(model);
            
            // The cheetah uses the same state layout as the cat.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                           customTargetId = cheetahSfxTargetId,
                           playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Idle",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveForwardComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Run",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        },
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = cheetahSfxTargetId,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }
        
        // The returned story has two scenes, each with an audio control, a caption and a model.
        return story;
    }
    
    /// <summary>
    /// Same layout as the other animal samples, except the bear's start sound loops instead of
    /// playing once.
    /// </summary>
    public static Data.Properties.StoryProperties GetSampleStory01() {
        // The story id is new on every call. The bear and buffalo scenes reuse the first-scene and
        // second-scene id literals of the other animal samples.
        var storyId = Guid.NewGuid();

        var story = new Data.Properties.StoryProperties {
            id = storyId,
            name = "Bear & Buffalo",
            languages = new List<string> {"English", "Vietnamese"}
        };

        story.assets.Add(Assets.Bundle.Bear);
        story.assets.Add(Assets.Bundle.Buffalo);

        // The bear sound id here differs from the id of Assets.Audio.Bear; this builder declares
        // its own sound assets.
        var bearSfxId = new Guid("92c52ad4-6a7d-4856-8bc8-19f9ed0c996e");
        story.assets.Add(new Data.Asset.AssetData {
            id = bearSfxId,
            name = "Bear Sfx",
            url = "http://203.0.113.10/media/asset/audio/bear.mp3",
            type = Data.Asset.AssetType.Image,
        });
        var buffaloSfxId = new Guid("25fa15d2-e853-4040-bbad-d9d6dfb72e39");
        story.assets.Add(new Data.Asset.AssetData {
            id = buffaloSfxId,
            name = "Buffalo Sfx",
            url = "http://203.0.113.10/media/asset/audio/buffalo.mp3",
            type = Data.Asset.AssetType.Image,
        });
        
        // Bear
        {
            // The bear scene follows the common order: the scene is appended, then its audio
            // control, caption and model are added.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("9240e215-97eb-4267-a68a-221914ab8769"),
                name = "Bear scene",
            };
            story.scenes.Add(scene);

            // The bear target id is the shared first-scene audio target literal.
            var bearSfxTargetId = new Guid("4d73ef0b-b6f3-4dbb-9a51-442c67a17987");
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = bearSfxTargetId,
                name = "Bear sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = bearSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = bearSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            scene.controls.Add(new Data.Properties.TextProperties {
                id = new Guid("ab21e42f-d957-452f-b7c1-16d32c12e535"),
                name = "Bear text",
                size = new Vector2(100, 30),
                position = new Vector3(0, -3),
                rotation = Vector3.zero,
                scale = Vector3.one,
                content = "Bear",
                contentDictionary = new StringDictionary {
                        {"English", "Bear"},
                        {"Vietnamese", "Gấu"},
                    },
                fontColor = Color.white,
                textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
            });
            // The bear model uses the Bear bundle and prefab path with the first-scene model id
            // literal.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("95381e43-10c9-4f83-a2c4-4e5db1dc5f79"),
                name = "Bear",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Bear.id,
                    name = "Assets/Models/Resources/Bear.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            scene.controls.Add(model);
            
            // Both states name the same bear audio control, so at SceneStart and on Tap the
            // AudioComponents point at one control, each with PlayMode.Loop.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                           customTargetId = bearSfxTargetId,
                           playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "idleSmell",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveForwardComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "run",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        },
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = bearSfxTargetId,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }

        // Buffalo
        {
            // The buffalo scene is the second scene and uses the second-scene literal.
            var scene = new Data.Properties.SceneProperties {
                id = new Guid("7594dff8-6c22-4182-914c-012cffe144bb"),
                name = "Buffalo scene",
            };
            story.scenes.Add(scene);

            // The buffalo target id is the second-scene audio target literal.
            var buffaloSfxTargetId = new Guid("df6911b4-ddf6-486d-9125-26eba4a87bb0");
            scene.controls.Add(new Data.Properties.AudioProperties {
                id = buffaloSfxTargetId,
                name = "Buffalo sfx",
                assetObject = new Data.Asset.AssetObject {
                    assetId = buffaloSfxId,
                    type = SupportedObjects.GetTypeFromExtension(".mp3"),
                },
                assetDictionary = new AssetDictionary {
                    {"English",
                        new Data.Asset.AssetObject {
                            assetId = buffaloSfxId,
                            type = SupportedObjects.GetTypeFromExtension(".mp3"),
                        }
                    },
                }
            });
            scene.controls.Add(
                new Data.Properties.TextProperties {
                    id = new Guid("d2058724-1ff5-416d-9328-5d8799b7f21f"),
                    name = "Buffalo text",
                    size = new Vector2(100, 30),
                    position = new Vector3(0, -3),
                    rotation = Vector3.zero,
                    scale = Vector3.one,
                    content = "Buffalo",
                    contentDictionary = new StringDictionary {
                        {"English", "Buffalo"},
                        {"Vietnamese", "Trâu"},
                    },
                    fontColor = Color.white,
                    textAlignment = TextAlignmentOptions.Center.ToTextAlignment(),
                }
            );
            // The buffalo model uses the Buffalo bundle, whose prefab path is lower-cased like the
            // others.
            var model = new Data.Properties.ModelProperties {
                id = new Guid("ad26ba4e-9714-4dba-bec7-35ca7c9d0ae8"),
                name = "Buffalo",
                rotation = new Vector3(0f, -90f, 0f),
                assetObject = new Data.Asset.AssetObject {
                    assetId = Assets.Bundle.Buffalo.id,
                    name = "Assets/Models/Resources/Buffalo.prefab".ToLower(),
                    type = SupportedObjects.GetTypeFromExtension(".prefab"),
                },
            };

            scene.controls.Add(model);
            
            // The buffalo start clip is Eating, the same clip that sample 00 starts for its
            // buffalo; unlike the bear, its start sound plays once.
            model.actions = new List<ActionSystem.ControlAction> {
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.SceneStart,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.AudioComponent {
                           customTargetId = buffaloSfxTargetId,
                           playMode = ActionSystem.Component.ActionComponent.PlayMode.Once,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Eating",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop,
                            main = true,
                        }
                    )
                ),
                new ActionSystem.ControlAction(
                    ActionSystem.Trigger.TriggerType.Tap,
                    new ActionSystem.ActionState(
                        new ActionSystem.Component.MoveForwardComponent{
                            returnToOrigin = true,
                            speed = 10,
                            main = true,
                        },
                        new ActionSystem.Component.AnimationComponent {
                            animationName = "Run",
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        },
                        new ActionSystem.Component.AudioComponent {
                            customTargetId = buffaloSfxTargetId,
                            playMode = ActionSystem.Component.ActionComponent.PlayMode.Loop
                        }
                    )
                ),
            };
        }
        
        // The returned story has two scenes, each with an audio control, a caption and a model.
        return story;
    }
#endregion

#region UNITY API
    /// <summary>
    /// The static constructor builds every sample once, before first use of any static member. The
    /// order of this list is the order GetDataList returns and the order GetStory searches.
    /// </summary>
    static Samples() {
        // _dataList is created before _stories so the loop below can append to it. Both fields are
        // static readonly, so this constructor is where they can be assigned; later code can
        // change their contents but not replace them.
        _dataList = new List<Data.Backend.StoryData>();
        // Sample 13 is placed first, so it heads the data list even though its number is highest.
        _stories = new List<Data.Properties.StoryProperties>() {
            GetSampleStory13(),
            GetSampleStory00(),
            GetSampleStory01(),
            GetSampleStory02(),
            GetSampleStory03(),
            GetSampleStory04(),
            GetSampleStory05(),
            GetSampleStory06(),
            GetSampleStory07(),
            GetSampleStory08(),
            GetSampleStory09(),
            GetSampleStory10(),
            GetSampleStory11(),
            GetSampleStory12(),
        };

        // _dataList holds only id and name per story. It is built once here, so it reflects the
        // ids the stories had at construction time.
        foreach (var story in _stories) {
            // Each entry copies id and name from its story. Guid is a value type and string is
            // immutable, so assigning a new name to a story later would not change the name stored
            // here.
            _dataList.Add(new Data.Backend.StoryData {
                id = story.id,
                name = story.name,
            });
        }
    }
#endregion
#region API
    /// <summary>
    /// The same list instance is returned on every call. Changes a caller makes to it are seen by
    /// all later callers.
    /// </summary>
    public static List<Data.Backend.StoryData> GetDataList() {
        // The list is built during type initialization, so if no other static member has been
        // touched yet, this first call also runs the static constructor and builds all fourteen
        // stories.
        return _dataList;
    }
    /// <summary>
    /// Returns the first story whose id matches, or null when none does. Stories built with
    /// Guid.NewGuid can only be found by the id recorded in _dataList, not by one from a fresh call
    /// to the builder.
    /// </summary>
    public static Data.Properties.StoryProperties GetStory(Guid id) {
        // Several stories reuse the same scene and control ids, but story ids differ. Only sample
        // 13 has a fixed story id, so it is the only one findable by a constant.
        var index = _stories.FindIndex(x => x.id == id);

        // FindIndex returns -1 when no story matches, and the conditional turns that into null. On
        // a match the stored object itself is returned, so changes a caller makes to it remain for
        // later lookups.
        return index < 0 ? null : _stories[index];
    }
    /// <summary>
    /// Every member below is an expression-bodied property, so each read builds a new AssetData.
    /// Two reads give equal ids but separate objects, and changing one does not affect the other.
    /// </summary>
    public static class Assets {
        /// <summary>
        /// Each bundle record holds a literal id, a lower-case name, the Bundle type and three
        /// platform urls. The builders take the id from these properties and pair it with their own
        /// prefab path.
        /// </summary>
        public static class Bundle {
            /// <summary>
            /// Bundle assets carry one url per platform (webgl, android, ios), while the image and
            /// audio assets below set only webgl.
            /// </summary>
            public static Data.Asset.AssetData Bear => new Data.Asset.AssetData {
                id = new Guid("dfe3598d-806f-72ef-9ed7-4dd19d4423c3"),
                name = "bear",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/bear_1538732178454",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/bear_1538732206941",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/bear_1538732214280",
                },
            };
            public static Data.Asset.AssetData Buffalo => new Data.Asset.AssetData {
                id = new Guid("41a54dfb-a02b-32a7-ad22-03b78f6f408f"),
                name = "buffalo",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/buffalo_1538732256828",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/buffalo_1538732267888",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/buffalo_1538732275958",
                },
            };
            public static Data.Asset.AssetData Cat => new Data.Asset.AssetData {
                id = new Guid("3ce3e876-959f-5a2e-fac0-ee806731b446"),
                name = "cat",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/cat_1538733415143",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/cat_1538733420944",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/cat_1538733434358",
                },
            };
            public static Data.Asset.AssetData Cheetah => new Data.Asset.AssetData {
                id = new Guid("565feb48-7830-423d-01ee-c5abe2fb6f77"),
                name = "cheetah",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/cheetah_1538733575331",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/cheetah_1538733580637",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/cheetah_1538733586095",
                },
            };
            /// <summary>
            /// Dog, Dove and Dragon are the three bundles of sample 03.
            /// </summary>
            public static Data.Asset.AssetData Dog => new Data.Asset.AssetData {
                id = new Guid("0249d2b1-b50c-8bbb-38dd-2020f993a5ef"),
                name = "dog",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/dog_1538733601173",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/dog_1538733608721",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/dog_1538733615294",
                },
            };
            public static Data.Asset.AssetData Dove => new Data.Asset.AssetData {
                id = new Guid("d255b7cc-b863-b07b-a847-a5221496e84e"),
                name = "dove",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/dove_1538733635652",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/dove_1538733642437",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/dove_1538733649692",
                },
            };
            public static Data.Asset.AssetData Dragon => new Data.Asset.AssetData {
                id = new Guid("3875306e-cae0-fbf5-6ce3-5095d3c7e182"),
                name = "dragon",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/dragon_1538733667459",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/dragon_1538733673331",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/dragon_1538733681780",
                },
            };
            /// <summary>
            /// Elephant, Gazelle, SteamRoller and TrailerTruck are the four bundles of sample 04;
            /// SteamRoller is also the one bundle of sample 12.
            /// </summary>
            public static Data.Asset.AssetData Elephant => new Data.Asset.AssetData {
                id = new Guid("b8000b45-15cf-35f4-4a42-396b3c2ef630"),
                name = "elephant",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/elephant_1538733731756",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/elephant_1538733737104",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/elephant_1538733743926",
                },
            };
            public static Data.Asset.AssetData ExplosionA => new Data.Asset.AssetData {
                id = new Guid("5592dbaf-ec6a-bdfc-c111-b8db8d703dc0"),
                name = "explosion_a",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/explosion_a_1538733762090",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/explosion_a_1538733767122",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/explosion_a_1538733772512",
                },
            };
            public static Data.Asset.AssetData FireworksA => new Data.Asset.AssetData {
                id = new Guid("1b842205-bf4d-696b-ec02-fb2c57784442"),
                name = "fireworks_a",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/fireworks_a_1538733787921",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/fireworks_a_1538733794168",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/fireworks_a_1538733800290",
                },
            };
            public static Data.Asset.AssetData Gazelle => new Data.Asset.AssetData {
                id = new Guid("f2a43e1d-8860-d177-871d-cc1aa8b17cbc"),
                name = "gazelle",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/gazelle_1538733814590",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/gazelle_1538733819453",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/gazelle_1538733826170",
                },
            };
            /// <summary>
            /// MagicPoof is declared by sample 09, whose particle control names it by id.
            /// </summary>
            public static Data.Asset.AssetData MagicPoof => new Data.Asset.AssetData {
                id = new Guid("25b9e08f-5d28-ca57-7800-13e4733e8de6"),
                name = "magicpoof",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/magicpoof_1538733857707",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/magicpoof_1538733864004",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/magicpoof_1538733871018",
                },
            };
            /// <summary>
            /// The SteamRoller name keeps its space, as the prefab paths in samples 04 and 12 do.
            /// </summary>
            public static Data.Asset.AssetData SteamRoller => new Data.Asset.AssetData {
                id = new Guid("aca31f5a-7f6b-f398-3bae-7f69063c4564"),
                name = "steam roller",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/steam_roller_1538733910589",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/steam_roller_1538733918464",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/steam_roller_1538733925947",
                },
            };
            public static Data.Asset.AssetData TrailerTruck => new Data.Asset.AssetData {
                id = new Guid("f4e1502c-e13b-670a-1659-daf673bd5911"),
                name = "trailer truck",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/03/trailer_truck_1538558610093",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/03/trailer_truck_1538558628935",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/03/trailer_truck_1538558653183",
                },
            };
            public static Data.Asset.AssetData WwExplosion => new Data.Asset.AssetData {
                id = new Guid("d6115408-309c-c62c-8895-d38c19d6cbd8"),
                name = "wwexplosion",
                type = Data.Asset.AssetType.Bundle,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/05/wwexplosion_1538733939265",
                    android = "http://assets.example:8081/v1/files/mongo/2018/10/05/wwexplosion_1538733947718",
                    ios = "http://assets.example:8081/v1/files/mongo/2018/10/05/wwexplosion_1538733953826",
                },
            };
        }
        /// <summary>
        /// Image assets are referenced by id from image controls, backgrounds and flip card faces
        /// in the stories above.
        /// </summary>
        public static class Image {
            /// <summary>
            /// Tiger is named by id in samples 05, 06, 08, 09 and 13.
            /// </summary>
            public static Data.Asset.AssetData Tiger => new Data.Asset.AssetData {
                id = new Guid("09d4d866-5792-c26d-4f10-3808f1c33a7a"),
                name = "Tiger",
                type = Data.Asset.AssetType.Image,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/09/08/tiger_1536389605669.png" 
                },
            };
            /// <summary>
            /// Whale is named by id in samples 05, 06, 08 and 09.
            /// </summary>
            public static Data.Asset.AssetData Whale => new Data.Asset.AssetData {
                id = new Guid("822bfb73-981e-129f-311a-56b7cf928b62"),
                name = "Whale",
                type = Data.Asset.AssetType.Image,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/09/08/whale_1536389222811.png" 
                },
            };
            /// <summary>
            /// Wallpaper1 backs the karaoke scene and the second scene of the backgrounds sample.
            /// </summary>
            public static Data.Asset.AssetData Wallpaper1 => new Data.Asset.AssetData {
                id = new Guid("bbdf967b-d119-11e8-90b1-0242ac140003"),
                name = "wallpaper1",
                type = Data.Asset.AssetType.Image,
                urls = new Data.Asset.AssetData.Urls {
                    webgl = "http://assets.example:8081/v1/files/mongo/2018/10/16/wallpaper01_1539676908577.jpg" 
                },
            };
        }
        /// <summary>
        /// The duration metadata is stored as a string of seconds. For example, "1.541198" is about
        /// one and a half seconds.
        /// </summary>
        public static class Audio {
            /// <summary>
            /// Each audio record adds a duration entry to metadata as a string, which nothing in
            /// this file parses. Of these records, only Elephant is read by a builder here, in
            /// sample 13.
            /// </summary>
            public static Data.Asset.AssetData Bear => new Data.Asset.AssetData {
                    id = new Guid("dffc6dbf-ea47-11e8-97fc-0242ac120003"),
                    name = "bear.mp3",
                    type = Data.Asset.AssetType.Audio,
                    urls = new Data.Asset.AssetData.Urls {
                        webgl = "http://assets.example:8081/v1/files/mongo/2018/11/17/bear_1542445505550.mp3" 
                    },
                    metadata = new StringDictionary {
                        {"duration", "1.541198"}
                    }
                };
            public static Data.Asset.AssetData Buffalo => new Data.Asset.AssetData {
                    id = new Guid("884c98d1-ebd6-11e8-97fc-0242ac120003"),
                    name = "buffalo.mp3",
                    type = Data.Asset.AssetType.Audio,
                    urls = new Data.Asset.AssetData.Urls {
                        webgl = "http://assets.example:8081/v1/files/mongo/2018/11/19/buffalo_1542616727621.mp3" 
                    },
                    metadata = new StringDictionary {
                        {"duration", "2.142004"}
                    }
                };
            public static Data.Asset.AssetData CarBell => new Data.Asset.AssetData {
                    id = new Guid("8c1b2d03-ebd6-11e8-97fc-0242ac120003"),
                    name = "car-bell.mp3",
                    type = Data.Asset.AssetType.Audio,
                    urls = new Data.Asset.AssetData.Urls {
                        webgl = "http://assets.example:8081/v1/files/mongo/2018/11/19/car-bell_1542616734042.mp3" 
                    },
                    metadata = new StringDictionary {
                        {"duration", "0.72"}
                    }
                };
            public static Data.Asset.AssetData CarIdle => new Data.Asset.AssetData {
                    id = new Guid("8eec7575-ebd6-11e8-97fc-0242ac120003"),
                    name = "car-idle.mp3",
                    type = Data.Asset.AssetType.Audio,
                    urls = new Data.Asset.AssetData.Urls {
                        webgl = "http://assets.example:8081/v1/files/mongo/2018/11/19/car-idle_1542616738757.mp3" 
                    },
                    metadata = new StringDictionary {
                        {"duration", "10.161458"}
                    }
                };
            public static Data.Asset.AssetData Cat => new Data.Asset.AssetData {
                    id = new Guid("91a9c0b7-ebd6-11e8-97fc-0242ac120003"),
                    name = "cat.mp3",
                    type = Data.Asset.AssetType.Audio,
                    urls = new Data.Asset.AssetData.Urls {
                        webgl = "http://assets.example:8081/v1/files/mongo/2018/11/19/cat_1542616743342.mp3" 
                    },
                    metadata = new StringDictionary {
                        {"duration", "1.619564"}
                    }
                };
            public static Data.Asset.AssetData Cheetah => new Data.Asset.AssetData {
                    id = new Guid("954b2a69-ebd6-11e8-97fc-0242ac120003"),
                    name = "cheetah.mp3",
                    type = Data.Asset.AssetType.Audio,
                    urls = new Data.Asset.AssetData.Urls {
                        webgl = "http://assets.example:8081/v1/files/mongo/2018/11/19/cheetah_1542616749456.mp3" 
                    },
                    metadata = new StringDictionary {
                        {"duration", "6.478256"}
                    }
                };
            public static Data.Asset.AssetData Elephant => new Data.Asset.AssetData {
                    id = new Guid("a1fa1561-ebd6-11e8-97fc-0242ac120003"),
                    name = "elephant.mp3",
                    type = Data.Asset.AssetType.Audio,
                    urls = new Data.Asset.AssetData.Urls {
                        webgl = "http://assets.example:8081/v1/files/mongo/2018/11/19/elephant_1542616770731.mp3" 
                    },
                    metadata = new StringDictionary {
                        {"duration", "2.194248"}
                    }
                };
        }
    }
#endregion
    /// <summary>
    /// key is set and cleared within one Update call, so it is KeyCode.None at the start of every
    /// frame.
    /// </summary>
    KeyCode key = KeyCode.None;
    /// <summary>
    /// Input.GetKeyUp is true only in the frame a key is released, so holding a key logs nothing
    /// until it is let go.
    /// </summary>
    void Update() {
        // The key == KeyCode.None guard lets only the first matching key in this list win within a
        // frame. If two keys are released together, Alpha0 beats Alpha1, and so on down the list.
        if (Input.GetKeyUp(KeyCode.Alpha0) && key == KeyCode.None) key = KeyCode.Alpha0;
        if (Input.GetKeyUp(KeyCode.Alpha1) && key == KeyCode.None) key = KeyCode.Alpha1;
        if (Input.GetKeyUp(KeyCode.Alpha2) && key == KeyCode.None) key = KeyCode.Alpha2;
        if (Input.GetKeyUp(KeyCode.Alpha3) && key == KeyCode.None) key = KeyCode.Alpha3;
        if (Input.GetKeyUp(KeyCode.Alpha4) && key == KeyCode.None) key = KeyCode.Alpha4;
        if (Input.GetKeyUp(KeyCode.Alpha5) && key == KeyCode.None) key = KeyCode.Alpha5;
        if (Input.GetKeyUp(KeyCode.Alpha6) && key == KeyCode.None) key = KeyCode.Alpha6;
        if (Input.GetKeyUp(KeyCode.Alpha7) && key == KeyCode.None) key = KeyCode.Alpha7;
        if (Input.GetKeyUp(KeyCode.Alpha8) && key == KeyCode.None) key = KeyCode.Alpha8;
        if (Input.GetKeyUp(KeyCode.Alpha9) && key == KeyCode.None) key = KeyCode.Alpha9;
        // Minus, Equals and BackQuote continue past the digit keys to reach samples 10, 11 and 12.
        if (Input.GetKeyUp(KeyCode.Minus) && key == KeyCode.None) key = KeyCode.Minus;
        if (Input.GetKeyUp(KeyCode.Equals) && key == KeyCode.None) key = KeyCode.Equals;
        // No key here builds sample 13; it is reached through the list the static constructor
        // builds.
        if (Input.GetKeyUp(KeyCode.BackQuote) && key == KeyCode.None) key = KeyCode.BackQuote;
        
        // The switch runs only when one of the keys above was released this frame.
        if (key != KeyCode.None) {
            // story starts null so the guard after the switch can tell whether a case matched.
            Data.Properties.StoryProperties story = null;
            // Alpha0 to Alpha9 map to samples 00 to 09 in order; the three remaining keys map to
            // 10, 11 and 12.
            switch (key) {
                case KeyCode.Alpha0:
                    // Alpha0 builds the No Audio sample, whose two scenes hold models but no audio
                    // control.
                    story = GetSampleStory00();
                    break;
                case KeyCode.Alpha1:
                    story = GetSampleStory01();
                    break;
                case KeyCode.Alpha2:
                    story = GetSampleStory02();
                    break;
                case KeyCode.Alpha3:
                    story = GetSampleStory03();
                    break;
                case KeyCode.Alpha4:
                    story = GetSampleStory04();
                    break;
                case KeyCode.Alpha5:
                    story = GetSampleStory05();
                    // Each numbered key builds a fresh story rather than reusing the cached copy
                    // in _stories. Stories that call Guid.NewGuid for their id therefore log a
                    // different id on every press.
                    break;
                case KeyCode.Alpha6:
                    story = GetSampleStory06();
                    break;
                case KeyCode.Alpha7:
                    story = GetSampleStory07();
                    break;
                case KeyCode.Alpha8:
                    story = GetSampleStory08();
                    break;
                case KeyCode.Alpha9:
                    story = GetSampleStory09();
                    break;
                case KeyCode.Minus:
                    // Minus builds the karaoke sample, with its timed lyric lists in both
                    // languages.
                    story = GetSampleStory10();
                    break;
                case KeyCode.Equals:
                    // Equals builds the sample whose single text holds one of each component type.
                    story = GetSampleStory11();
                    break;
                case KeyCode.BackQuote:
                    // BackQuote builds the steam roller sample without sound.
                    story = GetSampleStory12();
                    break;
            }
            
            // story stays null only if key holds a value the switch does not list. The checks
            // above never set such a value, so this guard only matters if a key is added above but
            // not to the switch.
            if (story != null) {
                // The whole tree of scenes, controls and actions is serialized, which can produce
                // a long log line for the larger samples.
                var json = Json.Serialize(story);
                // Debug.Log writes the JSON string to the Unity console.
                Debug.Log(json);
            }
            // Resetting to None re-arms the latch, so each key release logs at most one story.
            // Without the reset, the same story would be serialized again every frame.
            key = KeyCode.None;
        }
    }
}
}
