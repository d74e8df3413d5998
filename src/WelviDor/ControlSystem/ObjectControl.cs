/*
 * Runs a scene object whose behaviour is a set of actions held in an ActionManager, and keeps that
 * manager in step with the object's property data. The base control's lifecycle calls are passed
 * on to the manager: Initialize hands it this control, Run enables it and then runs it, Stop stops
 * it and then disables it, and DoUpdate ticks it while CanRun holds. Data moves both ways.
 * UpdateProperties copies the manager's default action and action list into ObjectProperties, and
 * ApplyProperties clears the manager and rebuilds it from those properties. A lookup by id checks
 * this control first and then the manager's actions.
 */
using System;
using System.Collections.Generic;
using WelviDor.ActionSystem;
using WelviDor.ActionSystem.Component;
using WelviDor.Data.Asset;
using WelviDor.Data.Properties;
using WelviDor.Data.ValueSets;
using UnityEngine;

namespace WelviDor.ControlSystem
{
	public class ObjectControl : Control, IDefaultTrigger
	{
		#region Property

		public bool isSelectable { get; set; }

		/// <summary>
		/// The cast uses as, so this is null when m_data.properties is not an ObjectProperties, and
		/// the members below use it without a null check.
		/// </summary>
		public ObjectProperties objectProperties => m_data.properties as ObjectProperties;

		public ObjectValueSets objectValueSets => m_data.valueSets as ObjectValueSets;

		public DefaultControlAction defaultAction => actionManager.defaultAction;

		/// <summary>
		/// Size comes from localScale, so any scale on parent transforms is ignored; subclasses may
		/// override this.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, transform.localScale);

		#endregion

		#region Field

		/// <summary>
		/// Readonly, so ApplyProperties clears and refills this same manager instead of replacing
		/// it.
		/// </summary>
		protected readonly ActionManager actionManager = new ActionManager();

		#endregion

		#region Constructors and Destructor

		public ObjectControl()
		{
			isSelectable = true;
			// Runs the overridable generic Initialize from the constructor, which pairs the
			// properties type with ObjectValueSets.
			Initialize<ObjectProperties>();
		}

		#endregion

		protected override void Initialize<TProperties>()
		{
			// The value-set type is fixed to ObjectValueSets whatever the properties type, which
			// the cast in objectValueSets depends on.
			Initialize<ObjectValueSets, TProperties>();
		}

		#region Action

		public void AddAction(ControlAction action)
		{
			actionManager.Add(action);
		}

		public ControlAction GetAction(int index)
		{
			return actionManager.GetAction(index);
		}

		public ControlAction GetAction(ref Guid id)
		{
			return actionManager.GetAction(ref id);
		}

		public void RemoveAction(Guid id)
		{
			// The id arrives by value, and its local copy is passed by ref to match the manager's
			// signature.
			actionManager.Remove(ref id);
		}

		public T GetActionComponent<T>(bool includeDefault = false) where T : ActionComponent
		{
			return actionManager.GetComponent<T>(includeDefault);
		}

		public T GetActionComponent<T>(Func<T, bool> prediction, bool includeDefault = false) where T : ActionComponent
		{
			// Checked before delegating, so a null predicate fails here with ArgumentNullException
			// naming this parameter.
			if(prediction == null) throw new ArgumentNullException(nameof(prediction));
			return actionManager.GetComponent<T>(prediction, includeDefault);
		}

		public List<T> GetActionComponents<T>(bool includeDefault = false) where T : ActionComponent
		{
			return actionManager.GetComponents<T>(includeDefault);
		}

		public bool HasActionComponent<T>(bool includeDefault = false) where T : ActionComponent
		{
			return actionManager.HasComponent<T>(includeDefault);
		}

		public bool HasActionComponent<T>(Func<T, bool> prediction, bool includeDefault = false) where T : ActionComponent
		{
			if(prediction == null) throw new ArgumentNullException(nameof(prediction));
			return actionManager.HasComponent<T>(prediction, includeDefault);
		}

		public bool HasActionComponentPlaying<T>(bool includeDefault = false) where T : ActionComponent
		{
			return actionManager.HasComponentPlaying<T>(includeDefault);
		}

		#endregion

		public virtual bool IsUsingAsset(Guid id)
		{
			return objectProperties.IsUsingAsset(id);
		}

		#region Initialize

		public override void Initialize(Camera camera)
		{
			base.Initialize(camera);

			// The base is set up first, and only then is this control handed to the manager.
			actionManager.Initialize(this);
		}

		public override void Deinitialize()
		{
			actionManager.Deinitialize();
		}

		#endregion

		public override void Run()
		{
			base.Run();

			// Enable comes before Run; Stop reverses this order, stopping first and then
			// disabling.
			actionManager.Enable();
			actionManager.Run();
		}

		public override void Stop()
		{
			base.Stop();

			actionManager.Stop();
			actionManager.Disable();
		}

		public override void Destroy()
		{
			// Destroys the whole GameObject, not only this component, and Unity carries this out
			// at the end of the frame.
			Destroy(gameObject);
		}

		public override bool Destroy(Guid id)
		{
			// The base gets the first chance at the id, and actions are tried only when the base
			// returns false.
			if (base.Destroy(id)) return true;
			return actionManager.Destroy(id);
		}

		#region Update

		/// <summary>
		/// Copies the manager's state into ObjectProperties. An empty manager stores null rather
		/// than an empty list, and an existing list is cleared and refilled in place.
		/// </summary>
		public void UpdateActionList()
		{
			var target = objectProperties;
			target.defaultAction = actionManager.defaultAction;

			if (actionManager.count <= 0)
			{
				target.actions = null;
				return;
			}

			if (target.actions == null) target.actions = new List<ControlAction>();
			else target.actions.Clear();

			target.actions.AddRange(actionManager.actions);
		}

		#endregion

		public override object Find(Guid id)
		{
			// Returns this control on a matching id, otherwise whatever the manager finds, which
			// may be null.
			if (this.id == id) return this;
			return actionManager.Find(id);
		}

		public virtual void UpdateLanguageList(List<string> languages)
		{
			objectProperties.UpdateLanguageList(languages);
		}

		#region Event Handler

		public override void DoUpdate()
		{
			if (!CanRun()) return;
			actionManager.Update();
		}

		#region Action

		public void RunDefaultAction<T>(T sender) where T : ActionComponent
		{
			if (!CanRun()) return;
			actionManager.RunDefaultAction<T>(sender);
		}

		public void StopDefaultAction<T>(T sender) where T : ActionComponent
		{
			// Unlike RunDefaultAction there is no CanRun check, so a default action can be stopped
			// even while the control cannot run.
			actionManager.StopDefaultAction<T>(sender);
		}

		/// <param name="id">Unique id for the action</param>
		public void SetActionProperty(ref Guid id, ref string key, ref string value)
		{
			DevLogger.Log(string.Format("{0}[{1}].{2}(action={3}, k={4}, v={5})", GetType().Name, this.id, nameof(SetActionProperty),
				id, key, value));
			actionManager.SetActionProperty(ref id, ref key, ref value);
		}

		/// <param name="actionId">Unique id for the action</param>
		public void SetActionComponentProperty(ref Guid actionId, ref Guid stateId, ref Guid componentId, ref string key,
			ref string value)
		{
			DevLogger.Log(string.Format("{0}[{1}].{2}(action={3}, state={4}, component={5}, k={6}, v={7})", GetType().Name, id,
				nameof(SetActionComponentProperty), actionId, stateId, componentId, key, value));
			actionManager.SetActionComponentProperty(ref actionId, ref stateId, ref componentId, ref key, ref value);
		}

		#endregion

		public virtual void UpdateTransform()
		{
		}

		#endregion

		#region Protected

		protected override void UpdateValueSets()
		{
			base.UpdateValueSets();

			var target = m_data.valueSets as ObjectValueSets;
			// ActionFactory recomputes the available action and component types for this control
			// on every value-set refresh.
			target.actionTypes = ActionFactory.GetActionTypes(this);
			target.componentTypes = ActionFactory.GetComponentTypes(this);
		}

		protected override void UpdateProperties()
		{
			base.UpdateProperties();
			UpdateActionList();
		}

		protected override void ApplyProperties()
		{
			base.ApplyProperties();

			var properties = objectProperties;
			// Clearing first makes the properties replace the current actions rather than merge
			// with them. For example, a manager holding two actions ends with one if the
			// properties list holds one. The default action is attached apart from the list.
			actionManager.Clear();

			actionManager.Attach(properties.defaultAction);

			if (properties.actions != null)
			{
				actionManager.AddRange(properties.actions);
			}
		}

		#endregion
	}
}
