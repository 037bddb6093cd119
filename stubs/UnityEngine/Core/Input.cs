// Stand-in for UnityEngine.Input and Screen (Unity engine, not in the repo): the pointer, buttons, keys
// and typed text come from the host (StandIn.MouseMove/MouseDown/Key/TypeText) and take effect at the
// start of the next frame, so GetMouseButtonDown/GetKeyDown are true for exactly one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly bool[] held = new bool[3], pending = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysPending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static string pendingText = "";

        public static Vector3 mousePosition { get; internal set; }
        public static string inputString { get; private set; } = "";
        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && held[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && down[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && up[button]; }
        public static bool anyKeyDown => keysDown.Count > 0 || down[0] || down[1] || down[2];
        /// <summary>
        /// Mouse buttons are kept apart from keys here, so GetKey(KeyCode.Mouse0) stays false while
        /// a button is held, unlike in Unity.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        /// <summary>
        /// Names are matched to KeyCode member names with the spaces dropped, so Unity key names
        /// such as "up" throw here.
        /// </summary>
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        static KeyCode KeyFromName(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            foreach (KeyCode k in System.Enum.GetValues(typeof(KeyCode)))
                if (string.Equals(k.ToString(), name.Replace(" ", ""), System.StringComparison.OrdinalIgnoreCase)) return k;
            throw new System.ArgumentException("Input Key named: " + name + " is unknown");
        }
        /// <summary>
        /// Always 0 here. Unity returns the axis value, and it throws ArgumentException for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        internal static void SetButton(int button, bool state) { pending[button] = state; }
        internal static void SetKey(KeyCode key, bool state) { if (state) keysPending.Add(key); else keysPending.Remove(key); }
        internal static void AddText(string text) { pendingText += text; }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                down[i] = pending[i] && !held[i];
                up[i] = !pending[i] && held[i];
                held[i] = pending[i];
            }
            keysDown.Clear(); keysUp.Clear();
            foreach (KeyCode k in keysPending) if (!keysHeld.Contains(k)) keysDown.Add(k);
            foreach (KeyCode k in keysHeld) if (!keysPending.Contains(k)) keysUp.Add(k);
            keysHeld.Clear();
            keysHeld.UnionWith(keysPending);
            inputString = pendingText;
            pendingText = "";
        }

        internal static void ResetInput()
        {
            for (int i = 0; i < 3; i++) held[i] = pending[i] = down[i] = up[i] = false;
            keysHeld.Clear(); keysPending.Clear(); keysDown.Clear(); keysUp.Clear();
            pendingText = ""; inputString = "";
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        static Screen() { Engine.ResetStatics += () => fullScreen = true; }

        /// <summary>
        /// These sizes are fixed here. Unity reports the current window or screen resolution.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
    }
}
