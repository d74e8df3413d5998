/*
 * Value-set classes holding the option lists (enum name lists, component type names, animation
 * names, asset data) that go with each kind of control's properties. They form one inheritance
 * chain rooted at ControlValueSets. Every Copy override calls its base first, then returns on a
 * self-copy or when the source is not of its own type. A copy therefore runs level by level and
 * stops at the first level the source type lacks. Fields receive the source's values by plain
 * assignment, without cloning.
 */
using System.Collections.Generic;
using WelviDor.Data.Asset;
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.Data.ValueSets
{
    /// <summary>
    /// Property 的 Value Sets dictionary。<br/>
    /// 可藉由 <see cref="StringKeyDictionary"/> 存 <see cref="ControlProperties"/> 中，要調整的 properties field name。
    /// </summary>
    [System.Serializable]
    public class ControlValueSets
    {
        /// <summary>
        /// Empty root of the Copy chain; overrides call it first, so copying always runs from base
        /// to derived.
        /// </summary>
        public virtual void Copy(ControlValueSets src)
        {
            
        }
    }

    [System.Serializable]
    public class SceneValueSets : ControlValueSets
    {
        public EnumNameList backgroundTypes;
        public EnumNameList transitions;
        public EnumNameList transitionDirections;
        public EnumNameList gradientDirections;
        public EnumNameList imageFits;
        
        /// <summary>
        /// SceneValueSets sits directly under the root, so only a SceneValueSets source changes
        /// these five lists.
        /// </summary>
        public override void Copy(ControlValueSets src)
        {
            base.Copy(src);
            if (this == src) return;
            if (!(src is SceneValueSets data)) return;
            backgroundTypes      = data.backgroundTypes;
            transitions          = data.transitions;
            transitionDirections = data.transitionDirections;
            gradientDirections   = data.gradientDirections;
            imageFits            = data.imageFits;
        }
    }

    /// <summary>
    /// Property 的 Value Sets dictionary，包含 <see cref="ObjectProperties"/> 所要使用到的共同定義參數。<br/>
    /// 可藉由 <see cref="StringKeyDictionary"/> 存 <see cref="ObjectProperties"/> 中，要調整的 properties field name。
    /// </summary>
    [System.Serializable]
    public class ObjectValueSets : ControlValueSets
    {
        public EnumNameList          actionTypes;
        public AssetData             assetData;
        public StringKeyDictionary<string> componentTypes;
        
        public override void Copy(ControlValueSets src)
        {
            base.Copy(src);
            if (this == src) return;
            if (!(src is ObjectValueSets data)) return;
            actionTypes = data.actionTypes;
            assetData = data.assetData;
            componentTypes = data.componentTypes;
        }
    }
    
    [System.Serializable]
    public class WorldSpace2DValueSets : ObjectValueSets
    {
        public EnumNameList transformAlignments;
        
        /// <summary>
        /// Example: copying from a plain ObjectValueSets runs ObjectValueSets.Copy for actionTypes,
        /// assetData and componentTypes, then the type test here fails and transformAlignments
        /// keeps its value.
        /// </summary>
        public override void Copy(ControlValueSets src)
        {
            base.Copy(src);
            if (this == src) return;
            if (!(src is WorldSpace2DValueSets data)) return;
            transformAlignments  = data.transformAlignments;
        }
    }

    [System.Serializable]
    public class ModelValueSets : ObjectValueSets
    {
        /// <summary>
        /// Starts as an empty list, but Copy replaces it with the source's list object, after which
        /// both value sets share one list.
        /// </summary>
        public List<string> animations = new List<string>();

        public override void Copy(ControlValueSets src)
        {
            base.Copy(src);
            if (this == src) return;
            if (!(src is ModelValueSets data)) return;
            animations = data.animations;
        }
    }
    
    [System.Serializable]
    public class TextValueSets : WorldSpace2DValueSets
    {
        public EnumNameList fontStyles;
        public EnumNameList verticalAlignments;
        public EnumNameList horizontalAlignments;
        public EnumNameList wrappingModes;
        
        /// <summary>
        /// Runs the WorldSpace2D and Object levels before these four lists, so a TextValueSets
        /// source fills all eight fields.
        /// </summary>
        public override void Copy(ControlValueSets src)
        {
            base.Copy(src);
            if (this == src) return;
            if (!(src is TextValueSets data)) return;
            fontStyles           = data.fontStyles;
            verticalAlignments   = data.verticalAlignments;
            horizontalAlignments = data.horizontalAlignments;
            wrappingModes        = data.wrappingModes;
        }
    }
    
    [System.Serializable]
    public class ImageValueSets : WorldSpace2DValueSets
    {
        public EnumNameList imageTypes;
        public EnumNameList fillMethods;
        public EnumNameList origin90s;
        public EnumNameList origin180s;
        public EnumNameList origin360s;
        public EnumNameList originHorizontals;
        public EnumNameList originVerticals;
        /// <summary>
        /// Named like the SceneValueSets fields but declared separately, so a SceneValueSets source
        /// never fills them.
        /// </summary>
        public EnumNameList gradientDirections;
        public EnumNameList imageFits;
        
        /// <summary>
        /// These nine lists change only for an ImageValueSets source, after the WorldSpace2D and
        /// Object levels have been copied.
        /// </summary>
        public override void Copy(ControlValueSets src)
        {
            base.Copy(src);
            if (this == src) return;
            if (!(src is ImageValueSets data)) return;
            imageTypes       = data.imageTypes;
            fillMethods      = data.fillMethods;
            origin90s        = data.origin90s;
            origin180s       = data.origin180s;
            origin360s       = data.origin360s;
            originHorizontals = data.originHorizontals;
            originVerticals   = data.originVerticals;
            gradientDirections = data.gradientDirections;
            imageFits        = data.imageFits;
        }
    }
}
