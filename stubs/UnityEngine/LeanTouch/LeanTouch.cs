// Stand-in for Lean Touch's LeanTouch (the finger list, the finger events and the host's finger input).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>
    /// Holds the fingers on the screen. The host puts one LeanTouch in the scene and feeds fingers
    /// with SimulateDown / SimulateMove / SimulateUp. Each frame, in the Input phase (before
    /// Update), the queued input is applied and the events are raised in this order:
    /// for fingers that went down: LeanSelect selection, OnFingerDown, LeanFingerDown.OnDown;
    /// for fingers that went up: OnFingerTap and LeanMultiFingerTap.OnTap (taps only),
    /// LeanSelectable.OnSelectUp (and the DeselectOnUp deselect), OnFingerUp, LeanFingerUp.OnUp.
    /// </summary>
    public class LeanTouch : LeanComponent<LeanTouch>
    {
        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerUp;
        public static event Action<LeanFinger> OnFingerTap;

        /// <summary>Fingers touching the screen, plus those that went up this frame.</summary>
        internal static readonly List<LeanFinger> Fingers = new List<LeanFinger>();

        /// <summary>Factor from screen pixels to "scaled" deltas (1: scaled deltas are pixels).</summary>
        internal static float ScalingFactor = 1f;

        /// <summary>A press no longer than this many seconds can be a tap.</summary>
        internal static float TapThreshold = 0.5f;

        /// <summary>A press that moved more than this (scaled) from where it went down is not a tap.</summary>
        internal static float TapMoveThreshold = 20f;

        /// <summary>
        /// Optional test "is this screen point over the UI" (for StartedOverGui / IsOverGui).
        /// Unset, no finger is ever over the UI. It is configuration, so Reset keeps it.
        /// </summary>
        internal static Func<Vector2, bool> IsPointOverGui;

        private enum Kind
        {
            Down,
            Move,
            Up
        }

        private struct Command
        {
            public Kind kind;
            public int index;
            public Vector2 position;
        }

        private static readonly List<Command> queue = new List<Command>();
        private static bool warnedNoInstance;

        static LeanTouch()
        {
            EngineLoop.AddSystem(FramePhase.Input, Tick);
            EngineLoop.Resetting += Clear;
        }

        /// <summary>Runs the static constructor, so the frame tick and the Reset hook are registered.</summary>
        internal static void EnsureSystem()
        {
        }

        /// <summary>
        /// Host-facing: finger <paramref name="index"/> goes down at screen pixel
        /// <paramref name="screen"/> (origin bottom left). Queued; applied in the next frame's
        /// Input phase. A finger that is already down just moves there.
        /// </summary>
        public static void SimulateDown(int index, Vector2 screen)
        {
            Enqueue(Kind.Down, index, screen);
        }

        /// <summary>
        /// Host-facing: finger <paramref name="index"/> moves to screen pixel
        /// <paramref name="screen"/>. Queued; ignored if that finger is not down.
        /// </summary>
        public static void SimulateMove(int index, Vector2 screen)
        {
            Enqueue(Kind.Move, index, screen);
        }

        /// <summary>
        /// Host-facing: finger <paramref name="index"/> goes up where it is. Queued; ignored if
        /// that finger is not down.
        /// </summary>
        /// <remarks>
        /// Queued commands are applied in order, one command per finger per frame: a second
        /// command for a finger waits (with everything queued after it) for the next frame. So
        /// SimulateDown(0, a); SimulateMove(0, b); SimulateUp(0) gives down, move and up in three
        /// frames, and two fingers' downs queued together land in the same frame.
        /// </remarks>
        public static void SimulateUp(int index)
        {
            Enqueue(Kind.Up, index, Vector2.zero);
        }

        /// <summary>
        /// The fingers touching the screen (not those that went up this frame), optionally without
        /// those that started or are over the UI. With requiredCount above 0 the list is empty
        /// unless exactly that many fingers remain.
        /// </summary>
        public static List<LeanFinger> GetFingers(bool ignoreStartedOverGui, bool ignoreOverGui, int requiredCount = 0)
        {
            List<LeanFinger> result = new List<LeanFinger>();
            for (int i = 0; i < Fingers.Count; i++)
            {
                LeanFinger finger = Fingers[i];
                if (!finger.IsActive)
                    continue;
                if (ignoreStartedOverGui && finger.StartedOverGui)
                    continue;
                if (ignoreOverGui && finger.IsOverGui)
                    continue;
                result.Add(finger);
            }
            if (requiredCount > 0 && result.Count != requiredCount)
                result.Clear();
            return result;
        }

        private static void Enqueue(Kind kind, int index, Vector2 position)
        {
            queue.Add(new Command { kind = kind, index = index, position = position });
        }

        private static bool HasActiveInstance()
        {
            for (int i = 0; i < Instances.Count; i++)
            {
                if (Instances[i] && Instances[i].isActiveAndEnabled)
                    return true;
            }
            return false;
        }

        private static void Tick()
        {
            if (!HasActiveInstance())
            {
                if (queue.Count > 0 && !warnedNoInstance)
                {
                    Debug.LogWarning("LeanTouch: no active LeanTouch in the scene, finger input is dropped.");
                    warnedNoInstance = true;
                }
                queue.Clear();
                Fingers.Clear();
                return;
            }

            // Fingers that went up last frame leave; the others start a new frame.
            Fingers.RemoveAll(f => f.Up);
            for (int i = 0; i < Fingers.Count; i++)
            {
                LeanFinger finger = Fingers[i];
                finger.Down = false;
                finger.Tap = false;
                finger.LastScreenPosition = finger.ScreenPosition;
            }

            ApplyQueue();

            for (int i = 0; i < Fingers.Count; i++)
            {
                LeanFinger finger = Fingers[i];
                finger.Age = EngineLoop.time - finger.DownTime;
                finger.IsOverGui = IsPointOverGui != null && IsPointOverGui(finger.ScreenPosition);
            }

            LeanFinger[] fingers = Fingers.ToArray();
            for (int i = 0; i < fingers.Length; i++)
            {
                LeanFinger finger = fingers[i];
                if (!finger.Down)
                    continue;
                LeanSelect.SelectUnder(finger);
                Raise(OnFingerDown, finger);
                LeanFingerDown.RaiseAll(finger);
            }
            for (int i = 0; i < fingers.Length; i++)
            {
                LeanFinger finger = fingers[i];
                if (!finger.Up)
                    continue;
                if (finger.Tap)
                {
                    Raise(OnFingerTap, finger);
                    LeanMultiFingerTap.RaiseAll();
                }
                LeanSelectable.FingerUp(finger);
                Raise(OnFingerUp, finger);
                LeanFingerUp.RaiseAll(finger);
            }
        }

        private static void ApplyQueue()
        {
            HashSet<int> touched = new HashSet<int>();
            int applied = 0;
            while (applied < queue.Count && touched.Add(queue[applied].index))
            {
                Apply(queue[applied]);
                applied++;
            }
            queue.RemoveRange(0, applied);
        }

        private static void Apply(Command command)
        {
            LeanFinger finger = FindActive(command.index);
            switch (command.kind)
            {
                case Kind.Down:
                    if (finger != null)
                    {
                        finger.ScreenPosition = command.position;
                        break;
                    }
                    finger = new LeanFinger(command.index);
                    finger.IsActive = true;
                    finger.Down = true;
                    finger.StartScreenPosition = command.position;
                    finger.LastScreenPosition = command.position;
                    finger.ScreenPosition = command.position;
                    finger.DownTime = EngineLoop.time;
                    finger.StartedOverGui = IsPointOverGui != null && IsPointOverGui(command.position);
                    Fingers.Add(finger);
                    break;
                case Kind.Move:
                    if (finger != null)
                        finger.ScreenPosition = command.position;
                    break;
                case Kind.Up:
                    if (finger == null)
                        break;
                    finger.IsActive = false;
                    finger.Up = true;
                    float age = EngineLoop.time - finger.DownTime;
                    finger.Tap = age <= TapThreshold && finger.SwipeScaledDelta.magnitude <= TapMoveThreshold;
                    break;
            }
        }

        private static LeanFinger FindActive(int index)
        {
            for (int i = 0; i < Fingers.Count; i++)
            {
                if (Fingers[i].IsActive && Fingers[i].Index == index)
                    return Fingers[i];
            }
            return null;
        }

        private static void Raise(Action<LeanFinger> handlers, LeanFinger finger)
        {
            if (handlers == null)
                return;
            foreach (Action<LeanFinger> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(finger);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>Runs a UnityEvent (or any listener call) so that a throwing listener is logged, as Unity does.</summary>
        internal static void Safe(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>The camera a rig works with: the assigned one, else one on its GameObject or below.</summary>
        internal static Camera CameraOf(Component owner, Camera assigned)
        {
            if (assigned)
                return assigned;
            Camera camera = owner.GetComponent<Camera>();
            if (camera)
                return camera;
            return owner.GetComponentInChildren<Camera>();
        }

        private static void Clear()
        {
            queue.Clear();
            Fingers.Clear();
            Instances.Clear();
            OnFingerDown = null;
            OnFingerUp = null;
            OnFingerTap = null;
            warnedNoInstance = false;
            LeanSelectable.Instances.Clear();
            LeanSelect.Instances.Clear();
            LeanFingerDown.Instances.Clear();
            LeanFingerUp.Instances.Clear();
            LeanMultiFingerTap.Instances.Clear();
        }
    }
}
