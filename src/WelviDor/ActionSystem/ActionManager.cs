/*
 * Owns the actions attached to one ObjectControl: an optional default action kept apart from an
 * ordered list of ControlActions. Add refuses an id already present in either place. It drives
 * their shared lifecycle: Initialize binds the control, then Enable, Run, per-frame Update, Pause
 * or Stop, Disable and Deinitialize. The enabled and isRunning flags gate the middle steps so
 * repeated calls do nothing. Lookups by id or component type search the default action first (when
 * it is included), then the list in order, and return the first hit. Destroy and Find reach states
 * and components by delegating to each action's own Destroy and Find.
 */
using WelviDor.ActionSystem.Component;
using WelviDor.ControlSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using WelviDor.ActionSystem.Trigger;

namespace WelviDor.ActionSystem
{
    public class ActionManager
    {
        /// <summary>
        /// Set only by Attach and cleared by Clear, Remove or RemoveDefaultAction; it isn't in
        /// m_actions, so count, actions and the indexer leave it out.
        /// </summary>
        public DefaultControlAction defaultAction { get; private set; }
        public IEnumerable<ControlAction> actions { get { return m_actions; } }

        public int count { get { return m_actions.Count; } }

        /// <summary>
        /// Set by Enable and cleared by Disable; Run, Pause, Stop and Update do nothing while it is
        /// false.
        /// </summary>
        public bool enabled { get; private set; } = false;
        /// <summary>
        /// True from Run until Pause or Stop; Run won't start again while it's true.
        /// </summary>
        public bool isRunning { get; private set; } = false;
        public ObjectControl control { get; private set; }

        /// <summary>
        /// An out-of-range index gives null here, whereas GetAction(int) lets the List indexer
        /// throw.
        /// </summary>
        public ControlAction this[int index] { get { if (index < 0 || index >= m_actions.Count) return null; return m_actions[index]; } }

        private readonly List<ControlAction> m_actions = new List<ControlAction>();

        /// <summary>
        /// Only drops references: nothing is stopped or deinitialized first, and enabled, isRunning
        /// and control keep their values.
        /// </summary>
        public void Clear()
        {
            defaultAction = null;
            m_actions.Clear();
        }

        /// <summary>
        /// Replaces any existing default action; unlike Add, no id check is made against the list.
        /// </summary>
        public void Attach(DefaultControlAction action)
        {
            defaultAction = action;
        }

        // 인자로 전달된 actoin을 추가한다.
        public void Add(ControlAction action)
        {
            if (action == null)
                return;

            var guid = action.id;
            // Contains also compares against the default action's id, so a duplicate of either is
            // skipped without any signal to the caller.
            if (!Contains(ref guid))
            {
                m_actions.Add(action);
            }
        }

        /// <summary>
        /// Each element goes through Add, so nulls are dropped and, within one array, the first of
        /// two actions sharing an id wins.
        /// </summary>
        public void AddRange(params ControlAction[] actions)
        {
            if (actions == null)
                return;

            for (int i = 0; i < actions.Length; ++i)
            {
                Add(actions[i]);
            }
        }

        public void AddRange(IEnumerable<ControlAction> actions)
        {
            if (actions == null)
                return;

            foreach (var item in actions)
            {
                Add(item);
            }
        }

        public bool Contains(ref Guid id)
        {
            // The default action counts as present, which is why Add can't put an action with the
            // default's id into the list.
            if (defaultAction != null && defaultAction.id == id) return true;
            for (int i = 0; i < m_actions.Count; ++i)
            {
                if (m_actions[i].id == id) return true;
            }

            return false;
        }

        //
        // Summary:
        //     지정된 Guid와 일치하는 액션을 제거합니다.
        //
        // Parameters:
        //   id:
        //     찾을 액션의 Guid입니다.
        //
        // Returns:
        //     System.Collections.Generic.List`1.RemoveAt(System.Int32)를 기반으로 한 반환값입니다..
        public bool Remove(ref Guid id)
        {
            // The default action is checked first and simply dropped; it is not stopped or
            // deinitialized.
            if (defaultAction != null && defaultAction.id == id)
            {
                defaultAction = null;
                return true;
            }

            int index = -1;
            for (int i = 0; i < m_actions.Count; ++i)
            {
                if (m_actions[i].id == id)
                {
                    index = i;
                    break;
                }
            }

            if (index < 0) return false;

            m_actions.RemoveAt(index);
            return true;
        }

        public bool Remove(ControlAction action)
        {
            if (action == null) return false;
            var id = action.id;
            return Remove(ref id);
        }

        public bool RemoveDefaultAction()
        {
            // Returns true even when there was no default action to remove.
            defaultAction = null;
            return true;
        }

        // 등록된 인덱스에 해당하는 액션을 반환한다.
        public ControlAction GetAction(int index)
        {
            // Throws ArgumentOutOfRangeException for a bad index, unlike the indexer.
            return m_actions[index];
        }

        // 전달된 아이디에 해당하는 액션을 반환한다.
        public ControlAction GetAction(ref Guid id)
        {
            // Searches only the list; the default action is never returned here.
            for (int i = 0; i < m_actions.Count; ++i)
            {
                if (m_actions[i].id == id)
                {
                    return m_actions[i];
                }
            }

            return null;
        }

        public ActionState GetState(ref Guid actionId, ref Guid stateId)
        {
            // A stateId equal to the default action's id returns the default action itself as the
            // state, whatever actionId is.
            if (defaultAction != null && defaultAction.id == stateId) return defaultAction;

            var action = GetAction(ref actionId);
            if (action == null) return null;

            return action.GetState(ref stateId);
        }

        public ActionComponent GetComponent(ref Guid actionId, ref Guid stateId, ref Guid componentId)
        {
            // Here the default action is matched on actionId rather than stateId, and stateId is
            // ignored for it.
            if (defaultAction != null && defaultAction.id == actionId) return defaultAction.GetComponent(ref componentId);

            var state = GetState(ref actionId, ref stateId);
            if (state == null) return null;

            return state.GetComponent(ref componentId);
        }

        public void SetActionProperty(ref Guid id, ref string key, ref string value)
        {
            var action = GetAction(ref id);
            action?.SetProperty(ref key, ref value);
        }

        public void SetActionComponentProperty(ref Guid actionId, ref Guid stateId, ref Guid componentId, ref string key, ref string value)
        {
            // Default-action components are reached only when actionId and stateId both equal the
            // default's id; otherwise the list path runs, and a missing action, state or component
            // makes the call a no-op.
            if (actionId == stateId && defaultAction != null && defaultAction.id == actionId)
            {
                var component = defaultAction.GetComponent(ref componentId);
                component?.SetProperty(ref key, ref value);
            }
            else
            {
                var action = GetAction(ref actionId);
                var state = action?.GetState(ref stateId);
                var component = state?.GetComponent(ref componentId);
                component?.SetProperty(ref key, ref value);
            }
        }

        /// <summary>
        /// 전달된 식에 맞는 <see cref="ActionComponent"/>를 강제로 찾아 반환합니다. is을 통해 타입검사를 하기 때문에 상속관계가 아니더라도 적용가능
        /// </summary>
        /// <typeparam name="T">찾을 <see cref="ActionComponent"/>의 타입입니다.</typeparam>
        /// <returns>찾은 타입의 컴포넌트가 없을 경우 null을 반환합니다.</returns>
        public T GetComponent<T>(bool includeDefault = false) where T : ActionComponent
        {
            // With includeDefault, a match in the default action wins over any list action;
            // otherwise the earliest action in list order wins.
            if (includeDefault && defaultAction != null)
            {
                T defaultComponent = defaultAction.GetComponent<T>();
                if (defaultComponent != null) return defaultComponent;
            }
            for (int i = 0; i < m_actions.Count; ++i)
            {
                T component = m_actions[i].GetComponent<T>();
                if (component != null) return component;
            }
            return null;
        }

        /// <summary>
        /// 전달된 식에 맞는 <see cref="ActionComponent"/>를 찾아 반환합니다. is을 통해 타입검사를 하기 때문에 상속관계가 아니더라도 적용가능
        /// </summary>
        /// <typeparam name="T">찾을 <see cref="ActionComponent"/>의 타입입니다.</typeparam>
        /// <param name="prediction">찾은 컴포넌트의 검증을 위해 사용할 식입니다.</param>
        /// <returns>식에 대입후 참을 반환할 경우 해당 <see cref="ActionComponent"/>를 반환합니다.</returns>
        public T GetComponent<T>(Func<T, bool> prediction, bool includeDefault = false) where T : ActionComponent
        {
            // Throws for a null predicate even when there is nothing to search.
            if (prediction == null) throw new ArgumentNullException(nameof(prediction));

            if (includeDefault && defaultAction != null)
            {
                T defaultComponent = defaultAction.GetComponent<T>(prediction);
                if (defaultComponent != null) return defaultComponent;
            }
            for (int i = 0; i < m_actions.Count; ++i)
            {
                T component = m_actions[i].GetComponent<T>(prediction);
                if (component != null) return component;
            }
            return null;
        }

        /// <summary>
        /// 전달 가능한 모든 <see cref="ActionComponent"/>을 반환합니다.
        /// </summary>
        public List<T> GetComponents<T>(bool includeDefault = false) where T : ActionComponent
        {
            // Matches are appended in search order: default action first (when included), then
            // each list action's matches in turn.
            List<T> result = new List<T>();

            if (includeDefault && defaultAction != null)
            {
                result.AddRange(defaultAction.GetComponents<T>());
            }

            for (int i = 0; i < m_actions.Count; ++i)
            {
                result.AddRange(m_actions[i].GetComponents<T>());
            }

            return result;
        }

        /// <summary>
        /// 전달된 <see cref="ActionComponent"/>의 보유여부를 검사합니다.
        /// </summary>
        public bool HasComponent<T>(bool includeDefault = false) where T : ActionComponent
        {
            if (includeDefault && defaultAction != null && defaultAction.HasComponent<T>()) return true;

            for (int i = 0; i < m_actions.Count; ++i)
            {
                if (m_actions[i].HasComponent<T>()) return true;
            }
            return false;
        }

        /// <summary>
        /// 전달된 <see cref="ActionComponent"/>의 보유여부를 검사합니다.
        /// </summary>
        public bool HasComponent<T>(Func<T, bool> prediction, bool includeDefault = false) where T : ActionComponent
        {
            if (prediction == null) throw new ArgumentNullException(nameof(prediction));

            if (includeDefault && defaultAction != null && defaultAction.HasComponent(prediction)) return true;

            for (int i = 0; i < m_actions.Count; ++i)
            {
                if (m_actions[i].HasComponent(prediction)) return true;
            }
            return false;
        }

        public bool HasComponentPlaying<T>(bool includeDefault = false) where T : ActionComponent
        {
            // True once any included action reports a component of type T currently playing.
            if (includeDefault && defaultAction != null && defaultAction.HasComponentPlaying<T>()) return true;

            for (int i = 0; i < m_actions.Count; ++i)
            {
                if (m_actions[i].HasComponentPlaying<T>()) return true;
            }
            return false;
        }

        /// <summary>
        /// Not gated by enabled or isRunning; calling it again re-runs Initialize on every action
        /// with the given control. The default action is initialized before the list.
        /// </summary>
        public void Initialize(ObjectControl control)
        {
            this.control = control;

            defaultAction?.Initialize(control);

            for (int i = 0; i < m_actions.Count; ++i)
            {
                m_actions[i].Initialize(control);
            }
        }

        /// <summary>
        /// Tears down in the reverse order of Initialize, list first and default last, then drops
        /// the control; enabled and isRunning are left as they are.
        /// </summary>
        public void Deinitialize()
        {
            for (int i = 0; i < m_actions.Count; ++i)
            {
                m_actions[i].Deinitialize();
            }

            defaultAction?.Deinitialize();

            control = null;
        }

        public void Enable()
        {
            // Repeated calls are ignored until Disable clears the flag; the default action is
            // enabled before the list actions.
            if (enabled) return;

            defaultAction?.Enable();

            for (int i = 0; i < m_actions.Count; ++i)
            {
                m_actions[i].Enable();
            }

            enabled = true;
        }

        public void Disable()
        {
            // Disables in reverse of Enable: list actions first, default action last.
            if (!enabled) return;

            for (int i = 0; i < m_actions.Count; ++i)
            {
                m_actions[i].Disable();
            }

            defaultAction?.Disable();

            enabled = false;
        }

        public void Run()
        {
            // Needs Enable first; a second Run while running is ignored. The default action starts
            // before the list actions.
            if (!enabled || isRunning) return;
            defaultAction?.Run();
            for (int i = 0; i < m_actions.Count; ++i)
            {
                m_actions[i].Run();
            }
            isRunning = true;
        }

        public void Pause()
        {
            // Pause and Stop both clear isRunning, so after either one the next Run starts every
            // action again.
            if (!enabled || !isRunning) return;
            defaultAction?.Pause();
            for (int i = 0; i < m_actions.Count; ++i)
            {
                m_actions[i].Pause();
            }
            isRunning = false;
        }

        public void Stop()
        {
            if (!enabled || !isRunning) return;
            defaultAction?.Stop();
            for (int i = 0; i < m_actions.Count; ++i)
            {
                m_actions[i].Stop();
            }
            isRunning = false;
        }

        public void Update()
        {
            // Meant to be called once per frame; does nothing unless the manager is both enabled
            // and running.
            if (!enabled || !isRunning) return;

            defaultAction?.Update();

            // The count is read once, so an action added during this pass isn't updated until the
            // next call.
            int count = m_actions.Count;
            for (int i = 0; i < count; ++i)
            {
                m_actions[i].Update();
            }
        }

        /// <summary>
        /// actions의 동작을 모두 중지시킵니다.
        /// 인자가 있다면 해당 <seealso cref="TriggerType"/>과 일치하는 액션의 동작만 정지시킵니다.
        /// </summary>
        public void Suppress(params TriggerType[] triggers)
        {
            // A null or empty triggers array suppresses every list action; otherwise only actions
            // whose triggerType is listed are suppressed. The default action is never touched,
            // e.g. Suppress(TriggerType.Match) leaves SceneStart actions and the default action
            // alone.
            bool hasTriggers = triggers != null && triggers.Length != 0;
            for (int i = 0; i < m_actions.Count; ++i)
            {
                if (hasTriggers)
                {
                    if (triggers.Contains(m_actions[i].triggerType)) m_actions[i].Suppress();
                    continue;
                }

                m_actions[i].Suppress();
            }
        }

        public void RunDefaultAction<T>(T sender) where T : WelviDor.ActionSystem.Component.ActionComponent
        {
            // The sender is passed through to the default action; with no default action nothing
            // happens.
            defaultAction?.Run(sender);
        }

        public void StopDefaultAction<T>(T sender) where T : WelviDor.ActionSystem.Component.ActionComponent
        {
            defaultAction?.Stop(sender);
        }

        //
        // Summary:
        //     지정된 id와 일치하는 액션을 하위 오브젝트들까지 뒤져 제거합니다.
        //
        // Parameters:
        //   id:
        //     찾을 요소의 Guid입니다.
        //
        // Returns:
        //     System.Collections.Generic.List`1.RemoveAt(System.Int32)를 기반으로 한 반환값을 재귀적으로 반환합니다..
        public bool Destroy(Guid id)
        {
            // The default action is searched first. The list is then walked from the end: a list
            // action whose own id matches is removed outright, otherwise it is asked to remove a
            // matching descendant, and the first success ends the search.
            if (defaultAction != null && defaultAction.Destroy(ref id)) return true;

            for (int i = m_actions.Count - 1; i >= 0; --i)
            {
                if (m_actions[i].id == id)
                {
                    m_actions.RemoveAt(i);
                    return true;
                }
                if (m_actions[i].Destroy(ref id)) return true;
            }

            return false;
        }

        //
        // Summary:
        //     지정된 id와 일치하는 액션을 하위 오브젝트들까지 뒤져 찾습니다.
        //
        // Parameters:
        //   id:
        //     찾을 요소의 Guid입니다.
        //
        // Returns:
        //     찾은 결과를 반환합니다.
        public object Find(Guid id)
        {
            if (defaultAction != null)
            {
                object result = defaultAction.Find(ref id);
                if (result != null) return result;
            }

            // The result is typed as object because the match may be an action, a state or a
            // component; the first non-null hit wins.
            for (int i = 0; i < m_actions.Count; ++i)
            {
                object result = m_actions[i].Find(ref id);
                if (result != null) return result;
            }

            return null;
        }
    }
}
