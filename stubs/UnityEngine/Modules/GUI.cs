// Stand-in for Unity's immediate-mode GUI (GUI): draws nothing; buttons are never pressed.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;

        static GUI() { Engine.ResetStatics += () => { color = Color.white; depth = 0; }; }

        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void Label(Rect position, string text) { }
        public static bool Button(Rect position, string text) { return false; }
    }
}
