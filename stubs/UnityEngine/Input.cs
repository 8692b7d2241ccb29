// Stand-in for Unity's UnityEngine.Input: keys are fed by the host (PressKey).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        // Stand-in extra: a key goes down for the next frame and up the frame after.
        public static void PressKey(KeyCode key) { queued.Add(key); }

        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            down.UnionWith(queued);
            queued.Clear();
        }

        internal static void Reset()
        {
            queued.Clear();
            down.Clear();
            up.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(KeyCode key) { return down.Contains(key); }

        // The game reads only the mouse axes, and there is no mouse here.
        public static float GetAxis(string axisName) { return 0f; }
    }
}
