/*
 * Wraps a required AudioObject component as a scene control that plays one clip at a time, picked
 * per language when dictionary mode is on. AddAudio records clips by language and passes the one
 * to show to SetAudio; ChangeLanguage and UpdateLanguageList later swap or clear it. Playback goes
 * to the component unless an alternative player is set, in which case calls carry this control's
 * id and asset id. Until a target is found, Update resolves targetId to a non-audio control in the
 * parent scene or story, then follows that control's position.
 */
using System;
using System.Collections.Generic;
using WelviDor.ActionSystem.Component;
using Polyglot;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.ControlSystem
{
	[RequireComponent(typeof(Object.AudioObject))]
	public class AudioControl : ObjectControl, IAudioPlayer
	{
        /// <summary>
        /// Cached on first use; Unity's destroyed-object check makes a destroyed component be
        /// looked up again.
        /// </summary>
        public Object.AudioObject audio {
			get
			{
				if (!m_audio) m_audio = GetComponent<Object.AudioObject>();
				return m_audio;
			}
		}

		private Object.AudioObject m_audio;

        public Data.Properties.AudioProperties audioProperties => m_data.properties as Data.Properties.AudioProperties;

		public bool loop
		{
            // Without a clip, loop reads false and setting it is ignored, so loop has to be set
            // after a clip is assigned.
            get => IsValid() ? audio.loop : false;
            set { if (IsValid()) audio.loop = value; }
		}

        public float volume
        {
            // Volume set before a clip exists is kept in m_volume and returned until a clip is
            // assigned, which then takes it.
            get => IsValid() ? audio.volume : m_volume;
            set
            {
                if (IsValid()) audio.volume = value;
                else m_volume = value;
            }
        }

        public float length
        {
            get => IsValid() ? audio.clip.length : 0;
        }

        public IAlternativeAudioPlayer alternativePlayer { get; set; }

        #region Variable

        private float m_volume = 1;

        private readonly StringKeyDictionary<AudioClip> audioDictionary = new StringKeyDictionary<AudioClip>();

        private Data.Asset.AssetObject assetObject;

        private bool cleaned = false;

        #endregion

        #region Scene reference
        public Guid targetId { get; set; }

        private Control target;
        private GameObjectControl goTarget;
        #endregion

        public override void Clean()
        {
            // The flag makes repeated calls do nothing and stops Update from showing or hiding the
            // icon afterwards.
            if (cleaned) return;
            cleaned = true;
            audio.Clean();
        }

        public AudioControl() : base()
		{
			Initialize<Data.Properties.AudioProperties>();
		}

		public void AddAudio(AudioClip audioClip)
		{
			audioClip.LoadAudioData();
			SetAudio(audioClip);
		}

		public void AddAudio(string language, AudioClip audioClip)
		{
			if (objectProperties.useDictionary)
			{
				audioDictionary[language] = audioClip;
				// A clip for the default language is applied as well while the current language has
				// none, so something plays.
				if(ShowsNow(language, audioDictionary))
                {
					AddAudio(audioClip);
				}
			}
			else
			{
				// Outside dictionary mode the language is ignored and every clip replaces the
				// current one, so the last one added wins.
				AddAudio(audioClip);
			}
		}

        public override void ChangeLanguage(string language, string defaultLanguage)
        {
            base.ChangeLanguage(language, defaultLanguage);
            if (!objectProperties.useDictionary) return;
            var clip = audioDictionary.GetValue(language, defaultLanguage);
            // If the lookup yields no clip, the current clip stays.
            if (clip) SetAudio(clip);
        }

        private void SetAudio(AudioClip audioClip)
        {
            // Playback state is taken before stopping, so a clip that was playing is followed by
            // the new clip playing from its start.
            bool play = audio.isPlaying;
            StopAudio();
            // The first clip takes the volume buffered while there was none.
            if (!IsValid()) audio.volume = m_volume;
            audio.clip = audioClip;
            if (play) PlayAudio();
        }

        public override void UpdateLanguageList(List<string> languages)
        {
            base.UpdateLanguageList(languages);
            // Dictionary mode with no assets drops every stored clip and the current one, so
            // IsValid turns false and volume is buffered again.
            if(objectProperties.useDictionary
                && (objectProperties.assetDictionary == null
                || objectProperties.assetDictionary.Count <= 0))
            {
                audioDictionary.Clear();
                if (audio) audio.clip = null;
            }
        }

        protected void Update()
        {
            
            #region Check Target

            if (!cleaned)
            {
                // The icon is shown in editor mode and hidden otherwise, every frame until Clean
                // runs.
                if (Settings.Mode == TadaMode.Editor)
                {
                    if (audio) audio.ShowIcon();
                }
                else
                {
                    if (audio) audio.HideIcon();
                }
            }

            // Once a target is set, later targetId changes are not picked up while that target
            // exists; a destroyed target fails the Unity check and the lookup runs again.
            if (!target)
            {
                var parent = this.GetParent<SceneControl, StoryControl>();
                if (!parent) return;
                var control = parent.GetControl(targetId);
                // Another audio control is never accepted as a target.
                if (!control || control is AudioControl) return;
                target = control;
                goTarget = control as GameObjectControl;
                // AddTo ties the subscription to this component so it ends when this one is
                // destroyed.
                target.transform.ObserveEveryValueChanged((t) => t.position).Subscribe(UpdatePosition).AddTo(this);
            }
            #endregion
        }

        private void UpdatePosition(Vector3 position)
        {
            transform.position = position;
            // Only in editor mode and only for a game-object target, the icon is pinned to corner
            // a of the target's outer bounding rectangle.
            if (Settings.Mode != TadaMode.Editor || !goTarget) return;
            Polygon4 verts = goTarget.bounds.ToOuterRectangle();
            audio.SetIconPosition(verts.a);
        }

        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
            audio.SetLayer(layer);
        }

        public bool IsValid()
		{
			return audio && audio.clip;
		}

		protected void PlayAudio()
		{
			if(!CanRun()) return;
			// With an alternative player, nothing plays while assetObject is null; it is set only
			// by RefreshAssetObject, which GetAudioId calls.
			if (alternativePlayer == null) audio.Play();
			else
            {
                if (assetObject != null)
                    alternativePlayer.PlayAudio(id, assetObject.assetId, volume);
            }
		}

        public Guid GetAudioId()
        {
            RefreshAssetObject();
            // Returns Guid.Empty when no asset is known for the current mode and language.
            if (assetObject != null) return assetObject.assetId;
            else return Guid.Empty;
        }

        public void PlayAudio(float volume)
        {
            // Goes through the volume property, so without a clip the value is buffered for the
            // next clip.
            this.volume = volume;
            PlayAudio();
        }

        public void PauseAudio()
		{
            if (alternativePlayer == null) audio.Pause();
            else
            {
                alternativePlayer.PauseAudio(id);
            }
        }

		public void StopAudio()
        {
            Stop_INTERNAL();
		}

		protected override void OnShow() { audio.Show(); }

		protected override void OnHide() { audio.Hide(); }

		public override void SetProperty(ref string key, ref string value)
		{
			switch(key)
			{
				case "targetId":
					// Only stored in the properties here; ApplyProperties copies it into targetId.
					KeyValueSetter.Set(ref audioProperties.targetId, value);
					break;
				default:
					base.SetProperty(ref key, ref value);
					break;
			}
		}

		protected override void ApplyProperties()
		{
			base.ApplyProperties();
            targetId = audioProperties.targetId;
		}

        #region Alternative Player
        private void Stop_INTERNAL()
        {
            if (alternativePlayer == null) audio.Stop();
            else
            {
                alternativePlayer.StopAudio(id);
            }
        }

        private void RefreshAssetObject()
        {
            if (!audioProperties.useDictionary) assetObject = audioProperties.assetObject;
            else 
            {
                // A language without an entry keeps the previously found asset object.
                if (audioProperties.assetDictionary.ContainsKey(language)) assetObject = audioProperties.assetDictionary[language];
            }
        }
        #endregion

    }
}
