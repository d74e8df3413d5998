/*
 * Keeps an ordered list of scenes and a story-level asset list, and tracks the current scene both
 * by index and by reference. Navigation sets currentIndex to the next or previous scene not
 * flagged notPublic, or to a scene found by id. ShowScene_INTERNAL then hides the old scene, shows
 * the new one and initializes it, and Reset stops, deinitializes and hides it and returns to index
 * -1. While the control can run, its Update steps DOTween by hand and ticks each scene, so
 * DoUpdate and DoFixedUpdate stay empty here. Languages are stored in StoryProperties and passed
 * down to every scene.
 */
using System;
using System.Collections.Generic;
using WelviDor.ActionSystem;
using WelviDor.Data;
using WelviDor.Data.Asset;
using WelviDor.Data.Properties;
using WelviDor.Object;
using DG.Tweening;
using UnityEngine;

namespace WelviDor.ControlSystem
{
	public class StoryControl : Control
	{
		#region Delegate

		/// <summary>
		/// Public navigation callbacks; none of the members here invokes them.
		/// </summary>
		public Action toNextScene;
		public Action toPreviousScene;
		public Action<Guid> toCustomScene;

		#endregion

		#region Property

		public int count => scenes.Count;

		public bool hideCurrentOnAdd { get; set; }

		public bool hideSceneOnAdd { get; set; }

		public StoryProperties storyProperties => m_data.properties as StoryProperties;

		public int currentIndex { get; private set; }

		public SceneControl currentScene { get; private set; }

		public int sceneCount => scenes.Count;

		/// <summary>
		/// Clamped to the last index, so with 3 scenes and currentIndex 2 this stays 2; with no
		/// scenes it is -1.
		/// </summary>
		protected int nextIndex
		{
			get
			{
				var next = currentIndex + 1;
				if (next >= scenes.Count) next = scenes.Count - 1;
				return next;
			}
		}

		/// <summary>
		/// Clamped at 0, so from -1 (no current scene) it yields 0.
		/// </summary>
		protected int previousIndex
		{
			get
			{
				var previous = currentIndex - 1;
				if (previous < 0) previous = 0;
				return previous;
			}
		}

		#endregion

		#region Fields

		readonly List<SceneControl> scenes = new List<SceneControl>();
		readonly List<AssetData> assets = new List<AssetData>();

		#endregion

		#region Constructors

		public StoryControl()
		{
			Initialize<StoryProperties>();

			// -1 marks that no scene is current, so forward navigation starts by checking index 0.
			currentIndex = -1;
			currentScene = null;
		}

		#endregion

		#region Methods

		public void AddScene(SceneControl scene)
		{
			if (!scene) return;
			// Null or destroyed scenes and duplicate ids are ignored without any log.
			if (scenes.Exists(x => x.id == scene.id)) return;

			if (hideCurrentOnAdd)
			{
				if (currentScene) currentScene.Hide();
			}

			// The new scene is parented under this transform and gets this control as its logical
			// parent. The current scene is hidden only when hideCurrentOnAdd is set, and it stays
			// current.
			scene.transform.SetParent(transform);
			scene.parent = this;

			if (hideSceneOnAdd)
				scene.Hide();
			else scene.Show();

			scenes.Add(scene);
		}

		public void DeleteAllScenes()
		{
			DevLogger.Log($"{nameof(StoryControl)}[{id}].{nameof(DeleteAllScenes)}()");

			for (var i = scenes.Count - 1; i >= 0; i--)
			{
				scenes[i].Destroy();
			}

			// The list is cleared before Reset, which still acts on the currentScene reference it
			// holds.
			scenes.Clear();
			Reset();
		}

		public void DeleteScene()
		{
			if (scenes.Count <= 0)
			{
				DevLogger.LogError($"{nameof(StoryControl)}[{id}].{nameof(DeleteScene)}() : no scene found");
				currentScene = null;
				return;
			}

			if (!currentScene)
			{
				DevLogger.LogError($"{nameof(StoryControl)}[{id}].{nameof(DeleteScene)}() : no current scene");
				return;
			}

			DevLogger.Log($"{nameof(StoryControl)}[{id}].{nameof(DeleteScene)}() : current scene");

			// Removes the scene itself, as currentIndex may be stale after a reordering or a
			// deletion by id.
			scenes.Remove(currentScene);
			currentScene.Destroy();
			// Clears the selection so navigation starts again from index -1.
			Reset();
		}

		public void DeleteScene(Guid id)
		{
			if (scenes.Count <= 0)
			{
				DevLogger.LogError($"{nameof(StoryControl)}[{this.id}].{nameof(DeleteScene)}({id}) : no scene found");
				currentScene = null;
				return;
			}

			var index = scenes.FindIndex(x => x.id == id);
			if (index < 0)
			{
				DevLogger.LogError($"{nameof(StoryControl)}[{this.id}].{nameof(DeleteScene)}({id}) : no scene found");
				return;
			}

			DevLogger.Log($"{nameof(StoryControl)}[{this.id}].{nameof(DeleteScene)}({id})");

			// Unlike DeleteScene(), this leaves currentScene and currentIndex as they are, even
			// when the removed scene is the current one.
			var scene = scenes[index];
			scenes.RemoveAt(index);
			scene.Destroy();
		}

		public void ReorderScene(GuidIndex value)
		{
			// The target is clamped into range; with 4 scenes, index 9 becomes 3 and the scene
			// moves to the end. An unknown id, or a scene already at the target, changes nothing.
			// currentIndex is not adjusted.
			if (value.index < 0) value.index = 0;
			else if (value.index >= scenes.Count) value.index = scenes.Count - 1;

			var source = scenes.FindIndex(x => x.id == value.id);
			if (source < 0 || source == value.index) return;

			var scene = scenes[source];
			scenes.RemoveAt(source);
			scenes.Insert(value.index, scene);
		}

		public void Reset()
		{
			if (currentScene)
			{
				currentScene.Stop();
				currentScene.Deinitialize();
				currentScene.Hide();
			}

			currentIndex = -1;
			currentScene = null;
		}

		public override void ResetInEditMode()
		{
			if (currentScene)
			{
				currentScene.Stop();
				currentScene.Deinitialize();
			}

			// Every scene is reset, but currentIndex and currentScene are not cleared here.
			for (var i = 0; i < scenes.Count; i++)
			{
				scenes[i].ResetInEditMode();
			}

			base.ResetInEditMode();
		}

		public void ShowCamera()
		{
			for (var i = 0; i < scenes.Count; i++)
			{
				scenes[i].ShowCamera();
			}
		}

		public void HideCamera()
		{
			for (var i = 0; i < scenes.Count; i++)
			{
				scenes[i].HideCamera();
			}
		}

		public void ShowNextScene()
		{
			// When no later public scene exists, the index stays the same, so the current scene is
			// just initialized again.
			currentIndex = GetNextPublicIndex();
			ShowScene_INTERNAL();
		}

		public void ShowPreviousScene()
		{
			currentIndex = GetPreviousPublicIndex();
			ShowScene_INTERNAL();
		}

		public void ShowScene(Guid id)
		{
			var index = scenes.FindIndex(x => x.id == id);
			if (index < 0) return; // not found

			currentIndex = index;
			ShowScene_INTERNAL();
		}

		void ShowScene_INTERNAL()
		{
			// Hide and Show run only when the scene changes, but Initialize runs on every call,
			// even for the same scene.
			if (currentScene != scenes[currentIndex]) // should change scene
			{
				// hide current scene
				if (currentScene) currentScene.Hide();

				// update refs
				currentScene = scenes[currentIndex];

				// show current scene
				if (currentScene) currentScene.Show();
			}

			if (currentScene) currentScene.Initialize();
		}

		public void StartCurrentScene()
		{
			// Starting needs both CanRun and a current scene; stopping needs only a current scene.
			if (!CanRun() || !currentScene) return;
			currentScene.Run();
		}

		public void StopCurrentScene()
		{
			if (!currentScene) return;
			currentScene.ResetCamera(true);
			currentScene.Stop();
			currentScene.Deinitialize();
		}

		public void SelectScene(Guid id)
		{
			// The previous scene is stopped and hidden first, so an unknown id leaves nothing
			// selected. Unlike ShowScene, this does not initialize the scene.
			Reset();

			var index = scenes.FindIndex(x => x.id == id);
			if (index < 0) return; // not found

			currentScene = scenes[index];
			currentScene.Show(false);
			currentIndex = index;
		}

		public SceneControl GetScene(Guid id)
		{
			var index = scenes.FindIndex(x => x.id == id);
			if (index < 0) return null; // not found
			else return scenes[index];
		}

		public SceneControl GetScene(int index)
		{
			if (index < 0 || index >= scenes.Count) return null; // out of range
			else return scenes[index];
		}

		#region Asset

		public void AddAsset(AssetData data)
		{
			// A null data throws on data.id, and a duplicate id is skipped.
			if (assets.Exists(x => x.id == data.id)) return;

			DevLogger.Log($"StoryControl.AddAsset(AssetData) : id={data.id}, name={data.name}");
			// url is set to null on the new instance, not on data.
			assets.Add(new AssetData(data) {url = null});
		}

		public AssetData GetAsset(Guid id)
		{
			var index = assets.FindIndex(x => x.id == id);
			if (index < 0) return null; // not found
			else return assets[index];
		}

		public void RemoveAsset(Guid id)
		{
			var index = assets.FindIndex(x => x.id == id);
			if (index < 0) return; // not found

			assets.RemoveAt(index);
		}

		/// <summary>
		/// Replaces current asset data with the specified.
		/// </summary>
		public void ReplaceAssets(IEnumerable<AssetData> assets)
		{
			if (assets == null) return;

			// A null argument leaves the list unchanged; otherwise the list is replaced with no
			// duplicate check and urls kept as given.
			this.assets.Clear();
			this.assets.AddRange(assets);
		}

		/// <summary>
		/// Keeps an asset only if at least one scene reports using it, so with no scenes every
		/// asset is removed. Indices are gathered in ascending order and removed in descending
		/// order so that removals do not shift later indices. For example, indices 1 and 3 of 5 are
		/// removed as 3, then 1. Returns the removed ids.
		/// </summary>
		public List<Guid> CleanAssets()
		{
			var deleteIndices = new List<int>();
			var deleteIds = new List<Guid>();

			// find unused assets to delete
			for (var i = 0; i < assets.Count; i++)
			{
				var isUsed = false;

				for (var j = 0; j < scenes.Count; j++)
				{
					if (scenes[j].IsUsingAsset(assets[i].id))
					{
						isUsed = true;
						break;
					}
				}

				if (!isUsed)
				{
					deleteIndices.Add(i);
					deleteIds.Add(assets[i].id);
				}
			}

			// delete unused assets
			for (var i = deleteIndices.Count - 1; i >= 0; i--)
			{
				assets.RemoveAt(deleteIndices[i]);
			}

			return deleteIds;
		}

		#endregion

		public override bool Destroy(Guid id)
		{
			// Scenes get the first chance at the id and the base is tried last; the first true
			// ends the search.
			for (var i = 0; i < scenes.Count; i++)
			{
				if (scenes[i].Destroy(id)) return true;
			}

			return base.Destroy(id);
		}

		public override object Find(Guid id)
		{
			// The base lookup goes first, then scenes in list order, and the first non-null result
			// wins.
			var result = base.Find(id);
			if (result == null)
			{
				for (var i = 0; i < scenes.Count; i++)
				{
					result = scenes[i].Find(id);
					if (result != null)
					{
						break;
					}
				}
			}
			return result;
		}

		#region Language

		public void AddLanguage(string language)
		{
			if (storyProperties.languages.Contains(language)) return;
			storyProperties.languages.Add(language);
		}

		public void RemoveLanguage(string language)
		{
			storyProperties.languages.Remove(language);
		}

		public bool HasLanguage(string language)
		{
			return storyProperties.languages.Exists(x => x.Equals(language));
		}

		public void SetDefaultLanguage(string language)
		{
			// Falls back in order: the requested language if listed, then the first listed one,
			// then English added as the only language.
			if (storyProperties.languages.Contains(language))
			{
				storyProperties.defaultLanguage = language;
			}
			else if(storyProperties.languages.Count > 0)
			{
				storyProperties.defaultLanguage = storyProperties.languages[0];
			}
			else
			{
				storyProperties.languages.Add("English");
				storyProperties.defaultLanguage = "English";
			}
		}

		public void UpdateLanguageList(List<string> languages)
		{
			// Stores the caller's list reference itself, then pushes the languages to every scene.
			storyProperties.languages = languages;
			UpdateLanguageList();
		}

		public void UpdateLanguageList()
		{
			storyProperties.UpdateLanguageList();

			for (var i = 0; i < scenes.Count; i++)
			{
				scenes[i].UpdateLanguageList(storyProperties.languages);
			}
		}

		public void UseSystemLanguage()
		{
			ChangeLanguage(Settings.SystemLanguage);
		}

		public void ChangeLanguage(string language)
		{
			base.ChangeLanguage(language, storyProperties.defaultLanguage);
			// Resolves to the override below, which passes the same pair to each scene after the
			// base has handled it.
			ChangeLanguage(language, storyProperties.defaultLanguage);
		}

		public override void ChangeLanguage(string language, string defaultLanguage)
		{
			for (var i = 0; i < scenes.Count; i++)
			{
				scenes[i].ChangeLanguage(language, defaultLanguage);
			}
		}

		#endregion

		public void FocusOnControls(bool force = false)
		{
			if (!currentScene) return;
			currentScene.FocusOnControls(force);
		}

		public void FocusOnControls(CameraObject camera, bool force = false)
		{
			if (!currentScene) return;
			currentScene.FocusOnControls(camera, force);
		}

		public override void DoUpdate()
		{
		}

		public override void DoFixedUpdate()
		{
		}

		public SceneControl GetNextPublicScene()
		{
			var index = GetNextPublicIndex();
			// Returns null when there is no other public scene ahead.
			if (index == currentIndex) return null;
			else return scenes[index];
		}

		public SceneControl GetPreviousPublicScene()
		{
			var index = GetPreviousPublicIndex();
			if (index == currentIndex) return null;
			else return scenes[index];
		}

		protected int GetNextPublicIndex()
		{
			// Scans forward past notPublic scenes and returns currentIndex on reaching count. With
			// 4 scenes, current 1, scene 2 not public and scene 3 public, the result is 3; if
			// scene 3 is also not public, it is 1.
			var index = currentIndex + 1;
			while (true)
			{
				if (index > count)
				{
					break;
				}

				if (index == count) // Last marker
				{
					index = currentIndex;
					break;
				}

				if (!scenes[index].notPublic) // check if public
				{
					break;
				}

				++index;
			}

			return index;
		}

		protected int GetPreviousPublicIndex()
		{
			// Scans backward in the same way, returning currentIndex once below 0; from -1 it
			// checks -2 and so returns -1.
			var index = currentIndex - 1;
			while (true)
			{
				if (index < -2)
				{
					break;
				}

				if (index < 0) // 1st index
				{
					index = currentIndex;
					break;
				}

				if (!scenes[index].notPublic) // check if public
				{
					break;
				}

				--index;
			}

			return index;
		}

		protected override void UpdateProperties()
		{
			base.UpdateProperties();

			var properties = m_data.properties as StoryProperties;
			// Snapshots the assets with platform-specific urls stripped, sets English when no
			// default language is set, then appends the scene properties in current list order.
			properties.assets.Clear();
			properties.assets.AddRange(assets);
			properties.RemovePlatformSpecificUrls(); // remove url
			properties.scenes.Clear();

			if (string.IsNullOrEmpty(properties.defaultLanguage)) properties.defaultLanguage = "English";
			properties.UpdateLanguageList();

			for (var i = 0; i < scenes.Count; i++)
			{
				properties.scenes.Add(scenes[i].properties as SceneProperties);
			}
		}

		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			// After the base applies properties, the language list is passed down to the scenes.
			UpdateLanguageList();
		}

		public override void SetProperty(ref string key, ref string value)
		{
			switch (key)
			{
				// Only description is handled here; any other key goes to the base.
				case "description":			storyProperties.description = value;break;
				default:					base.SetProperty(ref key, ref value);
					break;
			}
		}

		#endregion

		#region Event Handler

		protected void Update()
		{
			// While CanRun fails, neither the DOTween tweens nor the scenes advance, because
			// DOTween is stepped here by hand with scaled and unscaled delta time.
			if (!CanRun()) return; // cannot run

			// DOTween
			DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);

			var count = scenes.Count;
			for (var i = 0; i < count; i++)
			{
				scenes[i].DoUpdate();
			}
		}

		protected void FixedUpdate()
		{
			if (!CanRun()) return; // cannot run

			var count = scenes.Count;
			for (var i = 0; i < count; i++)
			{
				scenes[i].DoFixedUpdate();
			}
		}

		#endregion
	}
}
