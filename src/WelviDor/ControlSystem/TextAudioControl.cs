/*
 * Pairs an attached AudioControl with an attached TextControl to play audio with timed captions.
 * Each language has its own TimeContentList, and changing language selects the list and resets the
 * caption position. On each fixed update, while the control can run and the audio is playing, the
 * playback time advances through the list and the text shows the latest entry reached. Lifecycle,
 * language, layer, lookup and destruction calls are forwarded to whichever child is attached.
 */
using UnityEngine;

using WelviDor.ActionSystem.Component;

namespace WelviDor.ControlSystem
{
	public class TextAudioControl : ObjectControl, IAudioPlayer
	{
		private readonly TimeContentDictionary contentDictionary = new TimeContentDictionary();
		private TimeContentList timeContents;
		/// <summary>
		/// current is the entry now shown and next is the entry being waited for. The values -1 and
		/// 0 mean nothing has been shown yet.
		/// </summary>
		private int current = -1;
		private int next = 0;

		public Data.Properties.TextAudioProperties textAudioProperties
		{
			get { return m_data.properties as Data.Properties.TextAudioProperties; }
		}

		public AudioControl audioControl
		{
			get; private set;
		}

		public TextControl textControl
		{
			get; private set;
		}

		public bool loop
		{
			// loop, volume and length fall back to false or zero when there is no valid audio.
			get { return IsValid() ? audioControl.loop : false; }
			set { if (IsValid()) audioControl.loop = value; }
		}

		public float volume
		{
			get { return IsValid() ? audioControl.volume : 0f; }
			set { if (IsValid()) audioControl.volume = value; }
		}

		public float length
		{
			get { return IsValid() ? audioControl.length : 0f; }
		}

		public IAlternativeAudioPlayer alternativePlayer
		{
			get { return audioControl.alternativePlayer; }
		}

		public TextAudioControl() : base()
		{
			Initialize<Data.Properties.TextAudioProperties>();
		}

		public void AttachAudio(AudioControl audio)
		{
			if (!audio) return;
			audioControl = audio;
			audioControl.parent = this;
			audioControl.transform.SetParent(transform);
		}

		public void AttachText(TextControl text)
		{
			if (!text) return;
			textControl = text;
			textControl.parent = this;
			textControl.transform.SetParent(transform);
		}

		public void AddTimeContent(string language, TimeContentList timeContents)
		{
			contentDictionary[language] = timeContents;
		}

		public override void Initialize(Camera camera = null)
		{
			base.Initialize(camera);
			if (textControl) textControl.Initialize(camera);
			if (audioControl) audioControl.Initialize(camera);
		}

		public override void UpdateLanguageList(System.Collections.Generic.List<string> languages)
		{
			base.UpdateLanguageList(languages);
			if (audioControl) audioControl.UpdateLanguageList(languages);
			if (textControl) textControl.UpdateLanguageList(languages);
		}

		public override void ChangeLanguage(string language, string defaultLanguage)
		{
			base.ChangeLanguage(language, defaultLanguage);
			// Picks the list for the new language, passing defaultLanguage to GetValue as well.
			// The position is reset afterwards, so captions start again from the first entry.
			timeContents = contentDictionary.GetValue(language, defaultLanguage);
			if (audioControl) audioControl.ChangeLanguage(language, defaultLanguage);
			if (textControl) textControl.ChangeLanguage(language, defaultLanguage);
			ResetTimePosition();
		}

		public override void SetLayer(int layer)
		{
			base.SetLayer(layer);
			if (audioControl) audioControl.SetLayer(layer);
			if (textControl) textControl.SetLayer(layer);
		}

		public bool IsValid()
		{
			return audioControl && audioControl.IsValid();
		}

		public override bool IsUsingAsset(System.Guid id)
		{
			if (textControl && textControl.IsUsingAsset(id))
				return true;
			else if (audioControl && audioControl.IsUsingAsset(id))
				return true;
			else
				return false;
		}

		public override void Run()
		{
			base.Run();
			if (audioControl) audioControl.Run();
			if (textControl) textControl.Run();
		}

		public override void Stop()
		{
			base.Stop();
			if (audioControl) audioControl.Stop();
			if (textControl) textControl.Stop();
		}

		public override bool Destroy(System.Guid id)
		{
			// The children are tried first, audio then text, before this control's own id.
			if (audioControl && audioControl.Destroy(id))
				return true;
			else if (textControl && textControl.Destroy(id))
				return true;
			else
				return base.Destroy(id);
		}

		public override object Find(System.Guid id)
		{
			object control = base.Find(id);
			if (control == null && audioControl)
				control = audioControl.Find(id);
			if (control == null && textControl)
				control = textControl.Find(id);

			return control;
		}

		public System.Guid GetAudioId()
		{
			if (audioControl)
				return audioControl.GetAudioId();
			else
				return System.Guid.Empty;
		}

		public void PlayAudio(float volume)
		{
			if (audioControl) audioControl.PlayAudio(volume);
		}

		public void PauseAudio()
		{
			if (audioControl) audioControl.PauseAudio();
		}

		public void StopAudio()
		{
			if (audioControl) audioControl.StopAudio();
			// Clears the caption and rewinds the position, so a later play starts again from the
			// first entry.
			if (textControl) textControl.SetText(string.Empty);
			ResetTimePosition();
		}

		public override void DoUpdate()
		{
			base.DoUpdate();
			if (!CanRun()) return;
			if (audioControl) audioControl.DoUpdate();
			if (textControl) textControl.DoUpdate();
		}

		public override void DoFixedUpdate()
		{
			base.DoFixedUpdate();
			if (!CanRun()) return;
			// Captions advance only while the audio is actually playing, driven by its playback
			// time.
			if (!audioControl || !audioControl.audio.isPlaying) return;
			Next(audioControl.audio.time);
		}

		protected override void UpdateProperties()
		{
			base.UpdateProperties();
			var prop = textAudioProperties;
			if (audioControl) prop.audio = audioControl.audioProperties;
			if (textControl)
			{
				prop.text = textControl.textProperties;
				prop.text.useContentDictionary = false;
			}
		}

		public override void SetProperty(ref string key, ref string value)
		{
			base.SetProperty(ref key, ref value);
		}

		#region Private Methods
		private void ResetTimePosition()
		{
			current = -1;
			next = 0;
		}

		private void Next(float time)
		{
			if (timeContents == null) return;
			// Stops once every entry has been reached. Entries are read in list order, so they
			// must be sorted by time.
			if (next >= timeContents.Count) return;
			// At most one entry is taken per call. Example: with entries at 0, 1.5 and 3, time 2.0
			// and next 0 show entry 0. The next fixed step shows entry 1, and entry 2 waits until
			// the time reaches 3.
			if (timeContents[next] <= time)
			{
				current = next;
				next++;
				if (textControl) textControl.SetText(timeContents[current].content);
			}
		}
		#endregion
	}
}
