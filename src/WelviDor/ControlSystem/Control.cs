/*
 * Base class for runtime controls. It owns a ControlData record of properties and value sets,
 * mirrors its name onto the GameObject, and keeps the hidden and running flags that together
 * decide CanRun. Property writes go from m_data into the scene through ApplyProperties, then
 * ChangeLanguage, then AfterApplyProperties. Reads first pull live scene state back through
 * UpdateValueSets and UpdateProperties. Subclasses choose their data types by calling Initialize
 * in their own constructors, and extend lifecycle, lookup and destruction by overriding the
 * virtual hooks.
 */
using System;

using UnityEngine;

using WelviDor.ActionSystem.Trigger;
using WelviDor.Data.ControlSystem;
using WelviDor.Data.Properties;
using WelviDor.Data.ValueSets;

namespace WelviDor.ControlSystem
{
	/// <summary>
	/// Controls the Behaviour or Prefab.
	/// </summary>
	public abstract class Control : MonoBehaviour, IRunable, ITrigger
	{
		/// <summary>
		/// Each Initialize call replaces this. Derived constructors run after the base one, so the
		/// most derived Initialize call decides which concrete properties type is held.
		/// </summary>
		protected ControlData m_data { get; private set; }
		private bool useIdAsName = false;

		public Control parent { get; set; } = null;
		public Camera mainCamera { get; private set; }

		// Properties
		public Guid id => m_data.properties.id;
		public new string name
		{
			get => m_data.properties.name;
			set => m_data.properties.name = value;
		}
		public string language { get; private set; }
		public string defaultLanguage { get; private set; }
		public Type valueSetsType { get; private set; }
		public Type propertiesType { get; private set; }
		public ControlProperties properties
		{
			get { UpdateProperties(); return m_data.properties; }
			set
			{
				// Copies into the existing properties object rather than replacing it. It then
				// runs the same apply sequence as ForceSetProperties, so language-dependent
				// content is set again after the new values land.
				m_data.properties.Copy(value);
				ApplyProperties();
				ChangeLanguage(language, defaultLanguage);
				AfterApplyProperties();
			}
		}

		public ControlValueSets valueSets
		{
			get { UpdateValueSets(); return m_data.valueSets; }
		}
		public ControlData data
		{
			get
			{
				UpdateValueSets();
				UpdateProperties();
				return m_data;
			}
		}

		public bool isHidden { get; private set; } = false;
		public bool isRunning { get; private set; } = false;

		public Control() : base()
		{
			Initialize<ControlProperties>();
		}

		public virtual void ForceSetProperties()
		{
			ApplyProperties();
			ChangeLanguage(language, defaultLanguage);
			AfterApplyProperties();
		}

		public bool CanRun()
		{
			// True only while Run has been called without a later Stop and the control is not
			// hidden. Derived controls use it to gate updates and event forwarding.
			return !isHidden && isRunning;
		}

		public virtual void Clean()
		{
		}

		public void Hide()
		{
			isHidden = true;
			OnHide();
		}

		public void Show(bool trulyShow = true)
		{
			// Show(false) still activates the GameObject through OnShow but leaves isHidden true,
			// so the control is visible while CanRun stays false.
			isHidden = !trulyShow;
			OnShow();
		}

		public virtual void Destroy()
		{
			DevLogger.Log($"{GetType().Name}[{id}].{nameof(Destroy)}()");
			Destroy(gameObject);
		}

		public virtual bool Destroy(Guid id)
		{
			if (this.id == id)
			{
				Destroy();
				return true;
			}
			else
				return false;
		}

		public virtual void ChangeLanguage(string language, string defaultLanguage)
		{
			this.language = language;
			this.defaultLanguage = defaultLanguage;
		}

		public virtual void Initialize(Camera camera = null)
		{
			mainCamera = camera;
		}

		public virtual void Deinitialize()
		{
		}

		public virtual void Run()
		{
			isRunning = true;
		}

		public virtual void Stop()
		{
			isRunning = false;
		}

		public virtual void ResetInEditMode()
		{
			ApplyProperties();
		}

		public virtual void DestroyUnneededComponents()
		{
		}

		public void UseIdAsName()
		{
			useIdAsName = true;
			gameObject.name = id.ToString();
		}

		public virtual object Find(Guid id)
		{
			if (this.id == id)
				return this;
			else
				return null;
		}

		public virtual void DoUpdate()
		{
		}

		public virtual void DoFixedUpdate()
		{
		}

		public virtual void SetLayer(int layer)
		{
			gameObject.layer = layer;
		}

		public T GetParent<T>() where T : Control
		{
			var control = this;
			// Walks up until the next parent is a T and returns that parent. Returns null when the
			// chain ends without one, and never returns this control itself.
			while (control.parent && !(control.parent is T))
				control = control.parent;
			return control.parent as T;
		}

		public TParent GetParent<TParent, TGrandParent>()
			where TParent : Control
			where TGrandParent : Control
		{
			var control = this;
			// Climbs until the next parent is a TGrandParent and returns the control just below
			// it, cast to TParent (null if it is not one). If no TGrandParent is found, the
			// topmost ancestor is cast instead.
			while (control.parent && !(control.parent is TGrandParent))
				control = control.parent;
			return control as TParent;
		}

		public bool IsDefaultLanguage(string language)
		{
			return string.Equals(language, defaultLanguage);
		}

		/// <summary>
		/// Whether an entry just stored in entries for language is shown at once: the current
		/// language's always, the default language's while the current language has none.
		/// </summary>
		protected bool ShowsNow<T>(string language, StringKeyDictionary<T> entries)
		{
			// Example: with language fr and default en, storing an en entry returns true while
			// entries has no fr key, and false once a fr entry exists.
			return this.language.Equals(language) || (IsDefaultLanguage(language) && !entries.ContainsKey(this.language));
		}

		#region Protected Methods
		protected virtual void Initialize<TProperties>() where TProperties : ControlProperties, new()
		{
			Initialize<ControlValueSets, TProperties>();
		}

		protected void Initialize<TValueSets, TProperties>()
			where TValueSets : ControlValueSets, new()
			where TProperties : ControlProperties, new()
		{
			m_data = ControlData.Create<TValueSets, TProperties>();
			valueSetsType = typeof(TValueSets);
			propertiesType = typeof(TProperties);
		}

		protected virtual void OnShow()
		{
			gameObject.SetActive(true);
		}

		protected virtual void OnHide()
		{
			gameObject.SetActive(false);
		}

		protected virtual void UpdateValueSets()
		{
		}

		protected virtual void UpdateProperties()
		{
		}

		public void SetProperty(string key, string value)
		{
			SetProperty(ref key, ref value);
		}

		public virtual void SetProperty(ref string key, ref string value)
		{
			DevLogger.Log($"{GetType().Name}[{id}].{nameof(SetProperty)}({key}, {value})");
			// Only the name key is handled here and other keys are left to overrides. A null value
			// leaves the name unchanged.
			switch (key)
			{
				case nameof(ControlProperties.name):
					if (value == null)
						break;
					m_data.properties.name = value;
					SetName(ref value);
					break;
			}
		}

		protected virtual void ApplyProperties()
		{
			SetName(ref m_data.properties.name);
		}

		protected virtual void AfterApplyProperties()
		{
		}
		#endregion

		#region Private
		private void SetName(ref string value)
		{
			// The id wins after UseIdAsName, then the stored name, then the type name. For
			// example, an empty name on a FlipCardControl names its GameObject FlipCardControl.
			if (useIdAsName)
				gameObject.name = id.ToString();
			else
			{
				if (string.IsNullOrEmpty(value))
					gameObject.name = GetType().Name;
				else
					gameObject.name = value;
			}
		}
		#endregion
	}
}
