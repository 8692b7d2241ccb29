// Stand-in for Unity's UnityEngine.Input: keys and touches are fed by the host (PressKey, SetTouches, SetMouse).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static Touch[] m_Touches = new Touch[0];
        static Vector3 m_MousePosition;
        static bool mouseHeld, mouseWasHeld, mouseHeldNext;

        // Stand-in extra: a key goes down for the next frame and up the frame after.
        public static void PressKey(KeyCode key) { queued.Add(key); }

        // Stand-in extra: the touches of the next frames.
        public static void SetTouches(params Touch[] touches) { m_Touches = touches ?? new Touch[0]; }

        // Stand-in extra: the mouse position and left button from the next frame on.
        public static void SetMouse(Vector3 position, bool leftButton)
        {
            m_MousePosition = position;
            mouseHeldNext = leftButton;
        }

        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            down.UnionWith(queued);
            queued.Clear();
            mouseWasHeld = mouseHeld;
            mouseHeld = mouseHeldNext;
        }

        internal static void Reset()
        {
            queued.Clear();
            down.Clear();
            up.Clear();
            m_Touches = new Touch[0];
            m_MousePosition = Vector3.zero;
            mouseHeld = mouseWasHeld = mouseHeldNext = false;
        }

        public static bool GetKey(KeyCode key) { return down.Contains(key) || (key == KeyCode.Mouse0 && mouseHeld); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key) || (key == KeyCode.Mouse0 && mouseHeld && !mouseWasHeld); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key) || (key == KeyCode.Mouse0 && !mouseHeld && mouseWasHeld); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static Vector3 mousePosition { get { return m_MousePosition; } }

        public static int touchCount { get { return m_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])m_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return m_Touches[index]; }

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical":
                    return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
                default:
                    return 0f;
            }
        }
    }
}
