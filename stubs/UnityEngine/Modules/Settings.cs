// Stand-in for Unity's player settings and system queries (Cursor, QualitySettings, SystemInfo,
// LayerMask, TouchScreenKeyboard): keeps what the game sets; reports a device that supports image
// effects, quality level 0 of Unity's six default levels, and no on-screen keyboard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Cursor
    {
        public static bool visible = true;

        static Cursor() { Engine.ResetStatics += () => { visible = true; }; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class QualitySettings
    {
        static int s_Level;

        static QualitySettings() { Engine.ResetStatics += () => s_Level = 0; }

        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }

        public static int GetQualityLevel() { return s_Level; }

        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_Level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }
    }

    public static class TouchScreenKeyboard
    {
        public static bool visible { get { return false; } }
    }

    // Layers 0-5 are Unity's built-in ones; any other name gets the next free user layer (8..31) the
    // first time it is asked for, and keeps it.
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        public int value;

        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++)
                if (s_Names[i] == layerName) return i;
            for (int i = 8; i < 32; i++)
                if (s_Names[i] == null) { s_Names[i] = layerName; return i; }
            return -1;
        }
    }
}
