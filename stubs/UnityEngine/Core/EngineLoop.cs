// Stand-in for Unity's player loop: object registry, lifecycle messages, coroutines and the frame order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal enum FramePhase
    {
        Input,
        AfterUpdate,
        Tweens,
        AfterLateUpdate
    }

    /// <summary>
    /// Host-facing frame loop. The host builds its scene, then calls Step once per frame.
    /// </summary>
    public static class EngineLoop
    {
        private sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy,
                OnApplicationFocus, OnApplicationPause;
        }

        /// <summary>
        /// Length of every frame in seconds (also the fixed step).
        /// </summary>
        public static float frameTime = 1f / 30f;
        internal static int frameCount { get; private set; }
        internal static float time { get; private set; }
        internal static event Action Resetting;

        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        private static readonly List<Behaviour> s_pendingStart = new List<Behaviour>();
        private static readonly List<Object> s_pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly Dictionary<FramePhase, List<Action>> s_systems = new Dictionary<FramePhase, List<Action>>();
        private static readonly Dictionary<Type, Messages> s_messages = new Dictionary<Type, Messages>();

        internal static void AddSystem(FramePhase phase, Action tick)
        {
            if (!s_systems.TryGetValue(phase, out List<Action> list))
                s_systems[phase] = list = new List<Action>();
            list.Add(tick);
        }

        /// <summary>
        /// Runs one frame: Start, FixedUpdate, input, Update, coroutines, timers, tweens, LateUpdate,
        /// then the destructions asked for during the frame.
        /// </summary>
        public static void Step()
        {
            frameCount++;
            time += frameTime;
            RunPendingStarts();
            // FixedUpdate is sent exactly once per Step, whereas Unity calls it zero or more times
            // per frame to keep pace with its fixed timestep.
            Send(m => m.FixedUpdate);
            Input.NextFrame();
            RunSystems(FramePhase.Input);
            RunPendingStarts();
            Send(m => m.Update);
            TickCoroutines();
            RunSystems(FramePhase.AfterUpdate);
            RunSystems(FramePhase.Tweens);
            Send(m => m.LateUpdate);
            RunSystems(FramePhase.AfterLateUpdate);
            ProcessDestroys();
        }

        /// <summary>
        /// Drops every object without messages and lets every subsystem clear its state, so a
        /// new scene starts from nothing.
        /// </summary>
        public static void Reset()
        {
            // Objects are only flagged as destroyed here, so no behaviour receives OnDisable or
            // OnDestroy, whereas Unity sends both when a scene unloads.
            foreach (GameObject gameObject in s_gameObjects)
            {
                gameObject.m_destroyed = true;
                foreach (Component component in gameObject.components)
                    component.m_destroyed = true;
            }
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_pendingStart.Clear();
            s_pendingDestroy.Clear();
            s_coroutines.Clear();
            frameCount = 0;
            time = 0f;
            Resetting?.Invoke();
        }

        /// <summary>
        /// Sends OnApplicationFocus to every active behaviour, as the OS would.
        /// </summary>
        public static void SendApplicationFocus(bool focus)
        {
            Send(m => m.OnApplicationFocus, focus);
        }

        /// <summary>
        /// Sends OnApplicationPause to every active behaviour, as the OS would.
        /// </summary>
        public static void SendApplicationPause(bool pause)
        {
            Send(m => m.OnApplicationPause, pause);
        }

        #region Registry

        internal static void Register(GameObject gameObject)
        {
            s_gameObjects.Add(gameObject);
        }

        internal static Object[] FindObjects(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject gameObject in s_gameObjects)
            {
                if (!gameObject.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(gameObject))
                    found.Add(gameObject);
                foreach (Component component in gameObject.components)
                {
                    if (!component.m_destroyed && type.IsInstanceOfType(component))
                        found.Add(component);
                }
                if (firstOnly && found.Count > 0)
                    break;
            }
            return found.ToArray();
        }

        /// <summary>
        /// Live root objects in creation order (host read-back).
        /// </summary>
        public static GameObject[] GetRootGameObjects()
        {
            return s_gameObjects.Where(g => !g.m_destroyed && ReferenceEquals(g.m_transform.m_parent, null)).ToArray();
        }

        #endregion

        #region Lifecycle

        private static Messages MessagesOf(Type type)
        {
            if (s_messages.TryGetValue(type, out Messages messages))
                return messages;
            messages = new Messages();
            foreach (FieldInfo field in typeof(Messages).GetFields())
            {
                Type[] parameters = field.Name.StartsWith("OnApplication") ? new[] { typeof(bool) } : Type.EmptyTypes;
                field.SetValue(messages, FindMessage(type, field.Name, parameters));
            }
            s_messages[type] = messages;
            return messages;
        }

        private static MethodInfo FindMessage(Type type, string name, Type[] parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, parameters, null);
                if (method != null)
                    return method;
            }
            return null;
        }

        private static void Call(Behaviour behaviour, MethodInfo method, params object[] args)
        {
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is Behaviour behaviour)
            {
                s_behaviours.Add(behaviour);
                if (component.m_gameObject.activeInHierarchy)
                    Activate(behaviour);
            }
        }

        private static void Activate(Behaviour behaviour)
        {
            Messages messages = MessagesOf(behaviour.GetType());
            if (!behaviour.m_awoken)
            {
                behaviour.m_awoken = true;
                Call(behaviour, messages.Awake);
                if (behaviour.m_destroyed || !behaviour.m_gameObject.activeInHierarchy)
                    return;
            }
            if (behaviour.enabled && !behaviour.m_enableSent)
            {
                behaviour.m_enableSent = true;
                Call(behaviour, messages.OnEnable);
                if (!behaviour.m_started && !s_pendingStart.Contains(behaviour))
                    s_pendingStart.Add(behaviour);
            }
        }

        private static void Deactivate(Behaviour behaviour)
        {
            if (!behaviour.m_enableSent)
                return;
            behaviour.m_enableSent = false;
            Call(behaviour, MessagesOf(behaviour.GetType()).OnDisable);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour.m_destroyed || !behaviour.m_gameObject.activeInHierarchy)
                return;
            if (behaviour.enabled)
                Activate(behaviour);
            else
                Deactivate(behaviour);
        }

        /// <summary>
        /// Applies a change that may switch objects on or off in the hierarchy below root, and
        /// sends Awake/OnEnable/OnDisable to the behaviours whose state changed.
        /// </summary>
        internal static void ChangeActivation(GameObject root, Action change)
        {
            List<GameObject> subtree = new List<GameObject>();
            Collect(root, subtree);
            bool[] before = subtree.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                GameObject gameObject = subtree[i];
                bool now = gameObject.activeInHierarchy;
                if (now == before[i])
                    continue;
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (!(component is Behaviour behaviour) || behaviour.m_destroyed)
                        continue;
                    if (now)
                        Activate(behaviour);
                    else
                        Deactivate(behaviour);
                }
            }
        }

        private static void Collect(GameObject gameObject, List<GameObject> into)
        {
            into.Add(gameObject);
            foreach (Transform child in gameObject.m_transform.children)
                Collect(child.m_gameObject, into);
        }

        private static bool IsRunning(Behaviour behaviour)
        {
            return !behaviour.m_destroyed && behaviour.m_started && behaviour.m_enableSent;
        }

        private static void RunPendingStarts()
        {
            while (s_pendingStart.Count > 0)
            {
                Behaviour[] pending = s_pendingStart.ToArray();
                s_pendingStart.Clear();
                foreach (Behaviour behaviour in pending)
                {
                    if (behaviour.m_destroyed || behaviour.m_started || !behaviour.m_enableSent)
                        continue;
                    behaviour.m_started = true;
                    // The return value is discarded, so a Start that returns IEnumerator never
                    // runs its body, whereas Unity runs such a Start as a coroutine.
                    Call(behaviour, MessagesOf(behaviour.GetType()).Start);
                }
            }
        }

        private static void Send(Func<Messages, MethodInfo> message, params object[] args)
        {
            foreach (Behaviour behaviour in s_behaviours.ToArray())
            {
                if (!IsRunning(behaviour))
                    continue;
                Call(behaviour, message(MessagesOf(behaviour.GetType())), args);
            }
        }

        private static void RunSystems(FramePhase phase)
        {
            if (!s_systems.TryGetValue(phase, out List<Action> list))
                return;
            foreach (Action tick in list.ToArray())
            {
                try
                {
                    tick();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(IEnumerator routine, Behaviour owner)
        {
            Coroutine coroutine = new Coroutine(routine, owner);
            if (Advance(coroutine))
                s_coroutines.Add(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Moves a coroutine to its next yield. A yielded IEnumerator (such as a custom yield
        /// instruction) runs nested; a yielded Coroutine is waited for.
        /// </summary>
        private static bool Advance(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    if (nested is CustomYieldInstruction)
                    {
                        coroutine.waitingFor = null;
                        coroutine.yieldFrame = frameCount;
                        return true;
                    }
                    continue;
                }
                coroutine.waitingFor = top.Current;
                coroutine.yieldFrame = frameCount;
                return true;
            }
            coroutine.done = true;
            return false;
        }

        private static void TickCoroutines()
        {
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                Behaviour owner = coroutine.owner;
                if (!ReferenceEquals(owner, null) && (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy))
                {
                    coroutine.done = true;
                    s_coroutines.Remove(coroutine);
                    continue;
                }
                // Any yielded value other than a running Coroutine or a CustomYieldInstruction
                // gives a one-frame wait, so WaitForSeconds, WaitForEndOfFrame and
                // WaitForFixedUpdate all resume on the next Step rather than after their time or
                // point in the frame as in Unity.
                if (coroutine.yieldFrame >= frameCount || (coroutine.waitingFor is Coroutine other && !other.done))
                    continue;
                if (!Advance(coroutine))
                    s_coroutines.Remove(coroutine);
            }
        }

        #endregion

        #region Destruction

        internal static void ScheduleDestroy(Object obj)
        {
            if (!Object.IsNull(obj) && !s_pendingDestroy.Contains(obj))
                s_pendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (s_pendingDestroy.Count > 0)
            {
                Object[] pending = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (Object obj in pending)
                    DestroyNow(obj);
            }
            s_gameObjects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            switch (obj)
            {
                case GameObject gameObject:
                    if (gameObject.activeInHierarchy)
                        ChangeActivation(gameObject, () => gameObject.m_activeSelf = false);
                    DestroyGameObject(gameObject);
                    Transform parent = gameObject.m_transform.m_parent;
                    if (!ReferenceEquals(parent, null))
                        parent.children.Remove(gameObject.m_transform);
                    break;
                case Transform _:
                    Debug.LogError("Can't destroy Transform component. Destroy the GameObject instead.");
                    break;
                case Component component:
                    DestroyComponent(component);
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject gameObject)
        {
            foreach (Transform child in gameObject.m_transform.children.ToArray())
                DestroyGameObject(child.m_gameObject);
            for (int i = gameObject.components.Count - 1; i >= 0; i--)
            {
                if (!(gameObject.components[i] is Transform))
                    DestroyComponent(gameObject.components[i]);
            }
            gameObject.m_transform.m_destroyed = true;
            gameObject.m_destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component.m_destroyed)
                return;
            if (component is Behaviour behaviour)
            {
                Deactivate(behaviour);
                if (behaviour.m_awoken)
                    Call(behaviour, MessagesOf(behaviour.GetType()).OnDestroy);
            }
            component.m_destroyed = true;
            component.m_gameObject.components.Remove(component);
        }

        #endregion
    }
}
