// The stand-in engine's host API (no Unity counterpart): what the Unity player and the person at the
// screen do. Used by example/ and tests/, never by src/.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class StandIn
    {
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Dictionary<string, Action> Scenes { get; } = new Dictionary<string, Action>();

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }

        public static void Run(float seconds)
        {
            double end = Time.timeAsDouble + seconds - 1e-6;
            float realEnd = Time.realtimeSinceStartup + seconds;
            while (Time.timeAsDouble < end && (Time.timeScale > 0f || Time.realtimeSinceStartup < realEnd)) Engine.Frame();
        }

        public static void MouseMove(Vector2 screen) { Input.mousePosition = new Vector3(screen.x, screen.y, 0f); }
        public static void MouseDown(int button = 0) { Input.SetButton(button, true); }
        public static void MouseUp(int button = 0) { Input.SetButton(button, false); }

        public static void Click(Vector2 screen)
        {
            MouseMove(screen);
            MouseDown();
            Frame();
            MouseUp();
            Frame();
        }

        public static void Key(KeyCode key, bool down) { Input.SetKey(key, down); }
        public static void TypeText(string text) { Input.AddText(text); }

        public static void Reset() { Engine.Reset(); }
    }
}
