/*
 * Keeps a sibling WorldSpace2DObject, which is built on a RectTransform, in step with the
 * WorldSpace2DProperties record held in m_data. Values arrive as string pairs through SetProperty
 * or all at once through ApplyProperties. They are written both into that record and onto the
 * object, and are read back through UpdateProperties and UpdateTransform. The worldSpace flag
 * chooses between the two parents given to SetParent and switches the object's rendering mode.
 * When the stored worldSpace value is false, position z is forced to zero.
 */
using UnityEngine;

using WelviDor.Data;
using WelviDor.Data.Properties;
using WelviDor.Data.ValueSets;
using WelviDor.Data.Asset;

using WelviDor.Object;

namespace WelviDor.ControlSystem
{
	[RequireComponent(typeof(WorldSpace2DObject))]
	public class WorldSpace2DControl : GameObjectControl
	{
		#region Fields
		private WorldSpace2DObject m_worldSpace2D = null;
		#endregion

		#region Path
		protected WorldSpace2DObject worldSpace2D
		{
			get
			{
				// Unity's overloaded bool test treats a destroyed component as false, so the
				// lookup runs again after destruction as well as on first use.
				if(!m_worldSpace2D) m_worldSpace2D = GetComponent<WorldSpace2DObject>();
				return m_worldSpace2D;
			}
		}

		public RectTransform rectTransform { get { return worldSpace2D.rectTransform; } }
		#endregion

		#region Public Properties
		public bool isWorldSpace { get; private set; }

		/// <summary>
		/// Cached WorldSpace2DProperties.
		/// </summary>
		public WorldSpace2DProperties worldSpace2DProperties
		{
			get
            {
				return m_data.properties as WorldSpace2DProperties;
            }
		}

		public override Bounds bounds
		{
			get
			{
				Vector2 size = rectTransform.sizeDelta;
				Vector3 lossyScale = transform.lossyScale;
				// Moves the centre from the pivot to the middle of the rect. With pivot (0,0),
				// size 100x50 and scale 1, offset is (0.5,0.5) and adjust is (50,25). The bounds
				// size is the rect size times lossy scale, with zero depth.
				Vector2 offset = new Vector2(0.5f, 0.5f) - rectTransform.pivot;
				Vector3 adjust = new Vector3(offset.x * size.x * lossyScale.x, offset.y * size.y * lossyScale.y);
				return new Bounds(transform.position + adjust, (Vector3)(size * (Vector2)lossyScale));
			}
		}
		#endregion

		#region Private Fields
		/// <summary>
		/// Candidate parents for ResetParent. Both stay null until SetParent runs, and passing null
		/// to Transform.SetParent moves the object to the scene root.
		/// </summary>
		private Transform parent2D = null;
		private Transform parent3D = null;
		#endregion

		#region Constructors
		public WorldSpace2DControl() : base()
		{
			Initialize<WorldSpace2DProperties>();
		}
        #endregion

        #region Protected Methods
        protected override void Initialize<TProperties>()
        {
            // Pairs the requested properties type with WorldSpace2DValueSets, the type that
            // UpdateValueSets casts m_data.valueSets to.
            Initialize<WorldSpace2DValueSets, TProperties>();
        }
        #endregion

        #region Public Methods
        public void SetWorldSpace(bool value)
		{
			// Writes the flag to both the control and the stored properties so that later
			// ApplyProperties calls keep it.
			this.isWorldSpace = worldSpace2DProperties.worldSpace = value;
			ResetParent();
		}

		public void SetParent(Transform canvas2D, Transform canvas3D)
		{
			parent2D = canvas2D;
			parent3D = canvas3D;
			ResetParent();
		}

		public override void UpdateTransform()
        {
            base.UpdateTransform();
			var properties = worldSpace2DProperties;
			worldSpace2D.UpdateLocalScale();
			// Reads the scale back only after the object recomputes it, so the stored value
			// matches what is shown.
			properties.scale = worldSpace2D.localScale;
		}

		public virtual void UpdateSizeDelta()
		{
			UpdateCollider();
		}

		protected override void OnShow()
		{
			worldSpace2D.SetVisibility(true);
		}

		protected override void OnHide()
		{
			worldSpace2D.SetVisibility(false);
		}

		/// <summary>
		/// Adjust the parent of the game object.
		/// </summary>
		protected void ResetParent()
		{
			transform.SetParent(isWorldSpace ? parent3D : parent2D);
			// Rendering follows the same flag that picked the parent, so the two never disagree.
			worldSpace2D.SetRendering(isWorldSpace);
		}

        protected override void UpdateValueSets()
        {
            base.UpdateValueSets();

			var valueSets = m_data.valueSets as WorldSpace2DValueSets;
			EnumNameList.SetTo<TransformAlignment>(ref valueSets.transformAlignments);
        }

        public override void ResetTransform()
        {
            base.ResetTransform();

			worldSpace2D.localScale = Vector3.one;
		}

		public override void SetProperty(ref string key, ref string value)
        {
            switch(key)
            {
				case "position":
					if(KeyValueParser.Parse(value, out string positionKey, out string positionValue))
					{
						var properties = worldSpace2DProperties;
						this.localPosition = KeyValueSetter.Set(ref properties.position, positionKey, positionValue);

						// In 2D mode z is cleared on both the live position and the stored copy.
						if(properties.worldSpace == false)
						{
							Vector3 temp = localPosition;
							temp.z = 0f;
							localPosition = properties.position = temp;
						}
					}
					break;
				case "scale":
					if(KeyValueParser.Parse(value, out string scaleKey, out string scaleValue))
					{
						// Resets the transform's own scale so the stored scale is applied only
						// through the object's localScale.
						transform.localScale = Vector3.one;
						worldSpace2D.localScale = KeyValueSetter.Set(ref worldSpace2DProperties.scale, scaleKey, scaleValue);
					}
					break;
				case "worldSpace":
					// The control's flag takes whatever value the setter leaves in the properties,
					// and then the object is reparented to match.
					isWorldSpace = KeyValueSetter.Set(ref worldSpace2DProperties.worldSpace, value);
					ResetParent();
					break;
				case "transformAlignment":
					SetAlignment(KeyValueSetter.SetEnum<TransformAlignment>(ref worldSpace2DProperties.transformAlignment, value));
					break;
				case "transformMargin":
					if(KeyValueParser.Parse(value, out string marginKey, out string marginValue))
						worldSpace2D.transformMargin = KeyValueSetter.Set(ref worldSpace2DProperties.transformMargin, marginKey, marginValue);
					break;
				case "size":
					if(KeyValueParser.Parse(value, out string sizeKey, out string sizeValue))
						worldSpace2D.sizeDelta = KeyValueSetter.Set(ref worldSpace2DProperties.size, sizeKey, sizeValue);
					break;
				default    : base.SetProperty(ref key, ref value); break;
			}
        }

		public void UseScreenSize()
		{
			worldSpace2D.localScale = Vector3.one;
			worldSpace2D.SetAnchors(TransformAlignment.Stretch);
			worldSpace2D.SetPivot(TransformAlignment.Center);
			// Screen.width and Screen.height are in pixels, so the stretched rect starts at the
			// full screen size with zero margin.
			worldSpace2D.sizeDelta = new Vector2(Screen.width, Screen.height);
			worldSpace2D.transformMargin = TransformMargin.zero;
		}

		public void UseSize(Vector2 size)
		{
			worldSpace2D.localScale = Vector3.one;
			worldSpace2D.SetAnchors(TransformAlignment.Center);
			worldSpace2D.SetPivot(TransformAlignment.Center);
			worldSpace2D.sizeDelta = size;
		}

		protected override void UpdateProperties()
        {
            base.UpdateProperties();

			var properties = worldSpace2DProperties;
			properties.size = worldSpace2D.sizeDelta;
			properties.transformMargin = worldSpace2D.transformMargin;
        }

		protected override void ApplyProperties()
		{
			var properties = worldSpace2DProperties;
			
			// The flag must be set before ResetParent so the right parent is chosen. Alignment
			// then sets pivot and anchors before the margin and size are applied on top.
			isWorldSpace = properties.worldSpace;

			ResetParent();

			SetAlignment(properties.transformAlignment);

			worldSpace2D.transformMargin = properties.transformMargin;

			worldSpace2D.sizeDelta = properties.size;

            base.ApplyProperties();
        }

        protected override void ApplyPropertiesToTransform()
        {
            base.ApplyPropertiesToTransform();

			var properties = worldSpace2DProperties;

			// As in SetProperty, transform scale is reset to one before the stored scale goes to
			// the object.
			transform.localScale = Vector3.one;
			worldSpace2D.localScale = properties.scale;
			
			if(properties.worldSpace == false)
			{
				// In 2D mode only the stored x and y are used, and z is kept at zero.
				localPosition = new Vector3(properties.position.x, properties.position.y, 0.0f);
			}
		}

        protected override void AfterMakeCollider()
        {
			if(collider)
			{
				// Recentres the collider on the object before the object sizes it.
				collider.center = Vector3.zero;
			}

			worldSpace2D.UpdateCollider();
		}

		protected void Awake()
        {
			worldSpace2D.UpdateCollider();
		}

		protected void SetAlignment(TransformAlignment alignment)
        {
			// Pivot, then anchors, then collider, so the collider is refreshed after the new
			// layout is in place.
			worldSpace2D.SetPivot(alignment);
			worldSpace2D.SetAnchors(alignment);
			worldSpace2D.UpdateCollider();
		}
		#endregion
	}
}
