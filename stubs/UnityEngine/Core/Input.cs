// Stands in for the engine's Input (mouse, touches, keys), Touch, TouchPhase and KeyCode. What a frame sees
// is what the host queued with EngineHost.Tap/Drag/Press/Release before that frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Alpha1 = 49, Alpha2 = 50 }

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
        }

        public static Vector3 mousePosition { get { return mousePositionValue; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && current.mouseDown; }

        public static bool GetMouseButton(int button) { return button == 0 && current.mouseHeld; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && current.mouseUp; }

        public static int touchCount { get { return current.touches.Count; } }

        public static Touch GetTouch(int index) { return current.touches[index]; }

        public static Touch[] touches { get { return current.touches.ToArray(); } }

        public static bool GetKeyDown(KeyCode key) { return current.keys.Contains(key); }

    }
}
