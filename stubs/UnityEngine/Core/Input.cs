// Stands in for the engine's Input (mouse, touches, keys), Touch, TouchPhase and KeyCode. What a frame sees
// is what the host queued with EngineHost.Tap/Drag/Press/Release before that frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55,
        Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108,
        M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120,
        Y = 121, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        internal sealed class FrameInput
        {
            public bool mouseDown, mouseHeld, mouseUp;
            public Vector2 drag;
            public GameObject tapTarget;
            public Vector3 tapPoint;
            public readonly List<Touch> touches = new List<Touch>();
            public readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        }

        internal static FrameInput current = new FrameInput();
        internal static Vector3 mousePositionValue = new Vector3(960f, 540f, 0f);

        // The pointer goes over the tapped point (as the main camera sees it), and moves by a drag.
        internal static void BeginFrame()
        {
            if (current.tapTarget)
            {
                Camera cam = Camera.main;
                Vector3 p = cam != null ? cam.WorldToScreenPoint(current.tapPoint) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                mousePositionValue = new Vector3(p.x, p.y, 0f);
            }
            mousePositionValue += new Vector3(current.drag.x, current.drag.y, 0f);
            for (int i = 0; i < current.touches.Count; i++)
            {
                Touch t = current.touches[i];
                t.position = new Vector2(mousePositionValue.x, mousePositionValue.y);
                current.touches[i] = t;
            }
        }

        public static Vector3 mousePosition { get { return mousePositionValue; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && current.mouseDown; }

        public static bool GetMouseButton(int button) { return button == 0 && current.mouseHeld; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && current.mouseUp; }

        public static int touchCount { get { return current.touches.Count; } }

        public static Touch GetTouch(int index) { return current.touches[index]; }

        public static Touch[] touches { get { return current.touches.ToArray(); } }

        public static bool touchSupported { get { return true; } }

        public static bool GetKeyDown(KeyCode key) { return current.keys.Contains(key); }

        public static bool GetKey(KeyCode key) { return current.keys.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return false; }

        public static bool anyKeyDown { get { return current.keys.Count > 0 || current.mouseDown; } }
    }
}
