// Stand-in for Unity's Input: keys pressed by the host go down on one frame and up on the next.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static HashSet<KeyCode> s_queued = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_up = new HashSet<KeyCode>();

        static Input()
        {
            EngineLoop.Resetting += () => s_queued.Clear();
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_up.Contains(key);
        }

        /// <summary>
        /// Host: the key goes down on the next frame and is released on the frame after it.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            s_queued.Add(key);
        }

        internal static void NextFrame()
        {
            s_up = s_down;
            s_down = s_queued;
            s_queued = new HashSet<KeyCode>();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Minus = 45,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Equals = 61,
        BackQuote = 96
    }
}
