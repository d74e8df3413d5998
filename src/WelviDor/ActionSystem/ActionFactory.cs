/*
 * Keeps static registries of which trigger types and which action component types each kind of
 * ObjectControl may use. It then edits a control's action tree (actions, their states, and the
 * states' components) only when the requested type is allowed for that control. The static
 * constructor fills both registries before any member runs. Each lookup walks the control's
 * runtime type up through its base types until it meets a registered type or reaches
 * ObjectControl, whose entries act as the fallback. Component types are keyed by short class name,
 * and that name must also appear in CreateComponent's switch and equal GetType().Name for a
 * component to be both creatable and accepted.
 */
using WelviDor.ActionSystem.Component;
using WelviDor.ControlSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TriggerType = WelviDor.ActionSystem.Trigger.TriggerType;

namespace WelviDor.ActionSystem
{
    public static class ActionFactory
    {
        /// <summary>
        /// Runs once before the class is first used, so both registries are complete before any
        /// lookup or edit; the two initializers touch separate dictionaries and don't depend on
        /// each other.
        /// </summary>
        static ActionFactory()
        {
            InitializeActionTypes();
            InitializeComponentTypes();
        }

        /// <summary>
        /// Upper bound for every base-type walk: the loops never climb above ObjectControl.
        /// </summary>
        private static readonly Type _objectControlType = typeof(ObjectControl);

        // 타입별 가능한 트리거 타입 목록
        private static readonly Dictionary<Type, EnumNameList> _actionTypes = new Dictionary<Type, EnumNameList>();

        // 타입별 가능한 컴포넌트 목록
        private static readonly Dictionary<Type, StringKeyDictionary<string>> _componentTypes = new Dictionary<Type, StringKeyDictionary<string>>();

        /// <summary>
        /// The same instance is handed to every caller that gets an empty component result, so
        /// anything added to it would be seen by all of them.
        /// </summary>
        private static readonly StringKeyDictionary<string> EmptyComponentList = new StringKeyDictionary<string>();

        /// <summary>
        /// Returns the trigger list of the nearest registered type in the control's class chain.
        /// For example, a class deriving from GameObjectControl that isn't registered itself gets
        /// GameObjectControl's list: SceneStart plus TapOnSelected.
        /// </summary>
        public static EnumNameList GetActionTypes(ObjectControl control)
        {
            if (!control) return EnumNameList.Empty;

            Type type = control.GetType();

            // Stops at the first registered type; when none is found below it, type ends as
            // ObjectControl itself, which InitializeActionTypes registers.
            while (type != _objectControlType)
            {
                if (_actionTypes.ContainsKey(type))
                {
                    break;
                }
                type = type.BaseType;
            }

            if (!_actionTypes.ContainsKey(type)) return EnumNameList.Empty;
            return _actionTypes[type];
        }

        /// <summary>
        /// Same walk as GetActionTypes over the component registry; e.g. a ModelControl resolves to
        /// its own entry of ten names: three from ObjectControl, six from GameObjectControl and
        /// AnimationComponent.
        /// </summary>
        public static StringKeyDictionary<string> GetComponentTypes(ObjectControl control)
        {
            if (!control) return EmptyComponentList;

            Type type = control.GetType();

            while (type != _objectControlType)
            {
                if (_componentTypes.ContainsKey(type))
                {
                    break;
                }
                type = type.BaseType;
            }

            if (!_componentTypes.ContainsKey(type)) return EmptyComponentList;
            return _componentTypes[type];
        }

        /// <summary>
        /// The name must be in the control's allowed list before it's parsed into a TriggerType for
        /// the new ControlAction; a rejected name leaves the control untouched and skips
        /// UpdateActionList.
        /// </summary>
        public static void AddActionTo(ObjectControl control, string triggerType)
        {
            if (!control) return;
            if (!IsSupportedAction(control, triggerType)) return;

            if (Enum.TryParse<TriggerType>(triggerType, out var parsed))
            {
                control.AddAction(new ControlAction(parsed));
                control.UpdateActionList();
            }
        }

        /// <summary>
        /// Removal is left to the control; UpdateActionList runs whether or not an action with that
        /// id existed.
        /// </summary>
        public static void RemoveActionFrom(ObjectControl control, Guid id)
        {
            if (!control) return;
            control.RemoveAction(id);
            control.UpdateActionList();
        }

        /// <summary>
        /// When no action has actionId, the null-conditional skips the add, but UpdateActionList
        /// still runs.
        /// </summary>
        public static void AddStateTo(ObjectControl control, Guid actionId)
        {
            if (!control) return;
            control.GetAction(ref actionId)?.Add(new ActionState());
            control.UpdateActionList();
        }

        public static void RemoveStateFrom(ObjectControl control, Guid actionId, Guid stateId)
        {
            if (!control) return;
            control.GetAction(ref actionId)?.Remove(ref stateId);
            control.UpdateActionList();
        }

        /// <summary>
        /// Builds a fresh component from its short class name. CreateComponent returns null for
        /// names it doesn't list and ActionState.Add ignores null, so a registered name missing
        /// from the switch adds nothing.
        /// </summary>
        public static void AddComponentTo(ObjectControl control, Guid actionId, Guid stateId, string componentType)
        {
            if (!control) return;
            if (!IsSupportedComponent(control, componentType)) return;
            control.GetAction(ref actionId)?.GetState(ref stateId)?.Add(CreateComponent(componentType));
            control.UpdateActionList();
        }

        /// <summary>
        /// Support is checked by the instance's class name, so a subclass of an allowed component
        /// under a different name is rejected.
        /// </summary>
        public static void AddComponentTo(ObjectControl control, Guid actionId, Guid stateId, ActionComponent component)
        {
            if (!control) return;
            if (!IsSupportedComponent(control, component)) return;
            control.GetAction(ref actionId)?.GetState(ref stateId)?.Add(component);
            control.UpdateActionList();
        }

        /// <summary>
        /// If the action, state or component can't be found, it returns before changing anything,
        /// UpdateActionList included.
        /// </summary>
        public static void RemoveComponentFrom(ObjectControl control, Guid actionId, Guid stateId, Guid componentId)
        {
            if (!control) return;

            var state = control.GetAction(ref actionId)?.GetState(ref stateId);
            var component = state?.GetComponent(ref componentId);
            if (component == null) return;

            // An AudioComponent that has a customTargetId takes the control with that id out of
            // the enclosing SceneControl as well, so both are removed together.
            if (component is AudioComponent && component.customTargetId.HasValue)
            {
                SceneControl scene = control.GetParent<SceneControl, StoryControl>();
                // With no SceneControl found, only the component itself is removed.
                if (scene)
                    scene.DeleteControl(component.customTargetId.Value);
            }

            component = null;

            state.Remove(ref componentId);
            control.UpdateActionList();
        }

        public static bool IsSupportedAction(ObjectControl control, TriggerType triggerType)
        {
            // Uses the enum's name so the string overload does the lookup, matching how
            // AddActionTo receives names.
            return IsSupportedAction(control, triggerType.ToString());
        }

        /// <summary>
        /// Null or empty names fail before the walk; otherwise the answer is membership in the
        /// nearest registered type's list.
        /// </summary>
        public static bool IsSupportedAction(ObjectControl control, string triggerType)
        {
            if (!control) return false;
            if (string.IsNullOrEmpty(triggerType)) return false;

            Type type = control.GetType();

            while (type != _objectControlType)
            {
                if (_actionTypes.ContainsKey(type))
                {
                    break;
                }
                type = type.BaseType;
            }

            if (!_actionTypes.ContainsKey(type)) return false;
            return _actionTypes[type].Contains(triggerType);
        }

        public static bool IsSupportedComponent(ObjectControl control, ActionComponent component)
        {
            if (component == null) return false;
            // A null component is rejected before the control is checked; otherwise its runtime
            // class name is the key.
            return IsSupportedComponent(control, component.GetType().Name);
        }

        public static bool IsSupportedComponent(ObjectControl control, string componentType)
        {
            if (!control) return false;

            Type type = control.GetType();

            while (type != _objectControlType)
            {
                if (_componentTypes.ContainsKey(type))
                {
                    break;
                }
                type = type.BaseType;
            }

            if (!_componentTypes.ContainsKey(type)) return false;
            // Keys are Type.Name values, so matching is by short name only and namespaces are
            // ignored.
            return _componentTypes[type].ContainsKey(componentType);
        }

        /// <summary>
        /// Each derived list is built with ObjectControl's list as its base, so SceneStart is
        /// available to all three. Because lookup stops at the first registered type, a
        /// MatchingBoardControl uses only its own entry, which builds on ObjectControl's list
        /// rather than GameObjectControl's.
        /// </summary>
        private static void InitializeActionTypes()
        {
            var objectControlActionTypes = EnumNameList.FromValues(
                TriggerType.SceneStart);

            _actionTypes.Add(typeof(ObjectControl),
                objectControlActionTypes);

            var gameObjectcontrolActionTypes = EnumNameList.FromValues(objectControlActionTypes,
                TriggerType.TapOnSelected);

            _actionTypes.Add(typeof(GameObjectControl),
                gameObjectcontrolActionTypes);

            var matchingBoardControlActionTypes = EnumNameList.FromValues(objectControlActionTypes,
                TriggerType.Match, TriggerType.NotMatch, TriggerType.MatchAll);

            _actionTypes.Add(typeof(MatchingBoardControl),
                matchingBoardControlActionTypes);
        }

        /// <summary>
        /// Tiers stack: ObjectControl has 3 components, GameObjectControl those 3 plus 6 movement
        /// and transform ones (9), ModelControl those 9 plus AnimationComponent (10).
        /// </summary>
        private static void InitializeComponentTypes()
        {
            var objectControlComponents = GetComponentTypeDictionary(null,
                typeof(AudioComponent), typeof(ShowComponent), typeof(OpenSceneComponent));

            _componentTypes.Add(typeof(ObjectControl), objectControlComponents);

            var gameObjectControlComponents = GetComponentTypeDictionary(objectControlComponents,
                typeof(MoveForwardComponent), typeof(MoveRightComponent), typeof(MoveUpComponent), typeof(MoveToComponent),
                typeof(RotateComponent), typeof(ScaleComponent));

            _componentTypes.Add(typeof(GameObjectControl), gameObjectControlComponents);

            var modelControlComponents = GetComponentTypeDictionary(gameObjectControlComponents,
                 typeof(AnimationComponent));
            _componentTypes.Add(typeof(ModelControl), modelControlComponents);
        }

        /// <summary>
        /// src에 types을 추가한 새로운 딕셔너리를 반환합니다.
        /// </summary>
        private static StringKeyDictionary<string> GetComponentTypeDictionary(StringKeyDictionary<string> src, params Type[] types)
        {
            // Starts from src's entries when one is given; a null src starts empty, as for the
            // ObjectControl tier.
            var result = src == null ? new StringKeyDictionary<string>() : new StringKeyDictionary<string>(src);

            if (types != null)
            {
                foreach (var item in types)
                {
                    // The key is the short name used by every lookup and by CreateComponent; the
                    // value keeps the namespace-qualified name.
                    result.Add(item.Name, item.FullName);
                }
            }

            return result;
        }

        private static ActionComponent CreateComponent(string componentType)
        {
            // Null or empty names, like any name not in the switch, produce null.
            if (string.IsNullOrEmpty(componentType)) return null;

            switch (componentType)
            {
                case "MoveForwardComponent":
                    return new MoveForwardComponent();
                case "MoveRightComponent":
                    return new MoveRightComponent();
                case "MoveUpComponent":
                    return new MoveUpComponent();
                case "MoveToComponent":
                    return new MoveToComponent();
                case "AudioComponent":
                    return new AudioComponent();
                case "AnimationComponent":
                    return new AnimationComponent();
                case "ShowComponent":
                    return new ShowComponent();
                case "OpenSceneComponent":
                    return new OpenSceneComponent();
                case "RotateComponent":
                    return new RotateComponent();
                case "ScaleComponent":
                    return new ScaleComponent();
            }

            return null;
        }
    }
}
