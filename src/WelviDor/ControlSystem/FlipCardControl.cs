/*
 * Drives a two-sided card built on a FlipCardObject component, keeping the child controls of each
 * face in a separate ControlManager. Children added to a face are parented under that face's roots
 * and linked back to the card. Lifecycle, language, layer, visibility and lookup calls are fanned
 * out to both managers. Run starts only the face that is up, and each flip reported by the
 * FlipCardObject stops one manager and runs the other. Card settings move between
 * FlipCardProperties and the FlipCardObject in both directions through ApplyProperties and
 * UpdateProperties.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using WelviDor.Data.Properties;
using WelviDor.Object;

namespace WelviDor.ControlSystem
{
	[RequireComponent(typeof(FlipCardObject))]
	public class FlipCardControl : GameObjectControl
	{
		public event Action<FlipCardControl> onTap;
		public event Action<FlipCardControl> onFlip;

		private readonly ControlManager frontManager = new ControlManager();
		private readonly ControlManager backManager = new ControlManager();

		private FlipCardObject m_flipCard = null;

		/// <summary>
		/// Looked up lazily and cached. Unity's destroyed-object check makes it look the component
		/// up again if the cached one was destroyed.
		/// </summary>
		public FlipCardObject flipCard
		{
			get
			{
				if (!m_flipCard)
					m_flipCard = GetComponent<FlipCardObject>();
				return m_flipCard;
			}
		}
		public ObjectControl selectedFrontControl => frontManager.selectedInEditMode;
		public ObjectControl selectedBackControl => backManager.selectedInEditMode;

		public FlipCardControl() : base()
		{
			Initialize<FlipCardProperties>();
		}

		public void AddFrontControl(ObjectControl control)
		{
			if (!control) return;
			AddControl(frontManager, flipCard.frontRoots, control);
		}

		public void AddBackControl(ObjectControl control)
		{
			if (!control) return;
			AddControl(backManager, flipCard.backRoots, control);
		}

		private void AddControl(ControlManager manager, ObjectRoots roots, ObjectControl control)
		{
			switch (control)
			{
				// 2D world-space controls go under the face's 2D and 3D canvases and are switched
				// to world space. All other controls go under the face's 3D object root.
				case WorldSpace2DControl worldSpace2D:
					worldSpace2D.SetParent(roots.canvas2D, roots.canvas3D);
					worldSpace2D.SetWorldSpace(true);
					break;
				default:
					control.transform.SetParent(roots.object3D);
					break;
			}
			// Setting parent lets GetParent walks that start from the child reach this card.
			control.parent = this;
			manager.Add(control);
		}

		public void DeleteControl(Guid id)
		{
			// The id goes to both managers, so the caller need not know which face holds the
			// control.
			frontManager.Delete(id);
			backManager.Delete(id);
		}

		public void InitializeControl(Guid id)
		{
			frontManager.Initialize(id);
			backManager.Initialize(id);
		}

		protected override void BeforeInitialize()
		{
			interactable = true;
			MakeSelectable();
		}

		public override void Initialize(Camera camera = null)
		{
			base.Initialize(camera);
			frontManager.InitializeAll(camera);
			backManager.InitializeAll(camera);
		}

		public override void Deinitialize()
		{
			base.Deinitialize();
			frontManager.DeinitializeAll();
			backManager.DeinitializeAll();
		}

		public override void Run()
		{
			base.Run();
			// Only the face that is up starts. The other side stays stopped until a flip is
			// handled in OnFlipHandler.
			if (flipCard.isFlipped)
				backManager.RunAll();
			else
				frontManager.RunAll();
		}

		public override void Stop()
		{
			base.Stop();
			backManager.StopAll();
			frontManager.StopAll();
		}

		public void SelectControl(Guid id)
		{
			frontManager.Select(id);
			backManager.Select(id);
		}

		public Control GetControl(Guid id)
		{
			// Front is searched first, so when both managers hold the id the front control is
			// returned.
			Control control = frontManager.Get(id);
			if (!control)
			{
				control = backManager.Get(id);
			}
			return control;
		}

		public override bool IsUsingAsset(Guid id)
		{
			return frontManager.IsUsingAsset(id) || backManager.IsUsingAsset(id);
		}

		public override bool Destroy(Guid id)
		{
			// Stops at the first match: front children, then back children, then the card itself.
			// Returns false when none holds the id.
			if (frontManager.Delete(id))
				return true;
			else if (backManager.Delete(id))
				return true;
			else
				return base.Destroy(id);
		}

		public override object Find(Guid id)
		{
			object control = base.Find(id);
			if (control == null)
				control = frontManager.Find(id);
			if (control == null)
				control = backManager.Find(id);

			return control;
		}

		public void DestroyUnneededComponentsInChildren()
		{
			frontManager.DestroyUnneededComponents();
			backManager.DestroyUnneededComponents();
			flipCard.frontRoots.DestroyUnneedComponents();
			flipCard.backRoots.DestroyUnneedComponents();
		}

		public override void UpdateLanguageList(List<string> languages)
		{
			base.UpdateLanguageList(languages);
			frontManager.UpdateLanguageList(languages);
			backManager.UpdateLanguageList(languages);
		}

		public override void ChangeLanguage(string language, string defaultLanguage)
		{
			base.ChangeLanguage(language, defaultLanguage);
			frontManager.ChangeLanguage(language, defaultLanguage);
			backManager.ChangeLanguage(language, defaultLanguage);
		}

		public override void ForceSetProperties()
		{
			base.ForceSetProperties();
			frontManager.ForceSetAllProperties();
			backManager.ForceSetAllProperties();
		}

		public override void ResetInEditMode()
		{
			base.ResetInEditMode();
			frontManager.ForceResetAll();
			backManager.ForceResetAll();
		}

		public override void DoUpdate()
		{
			base.DoUpdate();
			// Children are updated only while the card is shown and running, but base.DoUpdate
			// runs either way.
			if (!CanRun()) return;
			frontManager.Update();
			backManager.Update();
		}

		public override void SetLayer(int layer)
		{
			base.SetLayer(layer);
			flipCard.SetLayer(layer);
			frontManager.SetLayer(layer);
			backManager.SetLayer(layer);
		}

		#region Public Methods
		public void Flip(bool withCallbacks = true)
		{
			flipCard.Flip(withCallbacks);
		}

		public void FlipImmediate(bool withCallbacks = true)
		{
			flipCard.FlipImmediate(withCallbacks);
		}

		public void FlipToFront(bool withCallbacks = true)
		{
			flipCard.FlipToFront(withCallbacks);
		}

		public void FlipToFrontImmediate(bool withCallbacks = true)
		{
			flipCard.FlipToFrontImmediate(withCallbacks);
		}

		public void FlipToBack(bool withCallbacks = true)
		{
			flipCard.FlipToBack(withCallbacks);
		}

		public void FlipToBackImmediate(bool withCallbacks = true)
		{
			flipCard.FlipToBackImmediate(withCallbacks);
		}

		protected override void AfterMakeSelectable()
		{
			if (selectable)
			{
				// Makes the selection end when the pointer is released, and hands the selectable
				// to the FlipCardObject.
				selectable.DeselectOnUp = true;
				flipCard.SetLeanSelectable(selectable);
			}
		}

		protected override void OnShow()
		{
			base.OnShow();
			flipCard.Show();
			backManager.ShowAll();
			frontManager.ShowAll();
		}

		protected override void OnHide()
		{
			base.OnHide();
			flipCard.Hide();
			backManager.HideAll();
			frontManager.HideAll();
		}

		protected override void UpdateProperties()
		{
			base.UpdateProperties();
			var prop = m_data.properties as FlipCardProperties;
			prop.flipClockwise = flipCard.flipClockwise;
			prop.flipDuration = flipCard.flipDuration;
			prop.flipOnTap = flipCard.flipOnTap;
			prop.frontColor = flipCard.frontSide.color;
			prop.backColor = flipCard.backSide.color;
			frontManager.CopyControls(prop.frontControls, true);
			backManager.CopyControls(prop.backControls, true);
		}

		public override void SetProperty(ref string key, ref string value)
		{
			base.SetProperty(ref key, ref value);
		}

		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			var prop = m_data.properties as FlipCardProperties;
			flipCard.flipClockwise = prop.flipClockwise;
			flipCard.flipDuration = prop.flipDuration;
			flipCard.flipOnTap = prop.flipOnTap;
			flipCard.frontSide.color = prop.frontColor;
			flipCard.backSide.color = prop.backColor;

			// Flipped without callbacks, so onFlip is not raised and the running sides are not
			// swapped. A card that is already flipped is left as it is, and upsideDown false does
			// not turn it back to the front.
			if (prop.upsideDown && !flipCard.isFlipped)
				flipCard.FlipImmediate(false);
		}

		protected override void AfterMakeCollider()
		{
			if (collider)
			{
				collider.center = Vector3.zero;
			}
		}

		private void OnEnable()
		{
			// Assigned rather than added, so these handlers replace any others on the
			// FlipCardObject. OnDisable clears them, so a disabled card forwards nothing.
			flipCard.onTap = OnTapHandler;
			flipCard.onFlip = OnFlipHandler;
		}

		private void OnDisable()
		{
			flipCard.onTap = null;
			flipCard.onFlip = null;
		}

		private void OnTapHandler(FlipCardObject flipCard)
		{
			if (!CanRun()) return;
			onTap?.Invoke(this);
		}

		private void OnFlipHandler(FlipCardObject flipCard)
		{
			// The manager swap is skipped when the card cannot run, but onFlip is still raised.
			// Example: a flip that leaves isFlipped true stops the front children and runs the
			// back ones.
			if (CanRun())
			{
				if (this.flipCard.isFlipped)
				{
					frontManager.StopAll();
					backManager.RunAll();
				}
				else
				{
					backManager.StopAll();
					frontManager.RunAll();
				}
			}
			onFlip?.Invoke(this);
		}
		#endregion
	}
}
