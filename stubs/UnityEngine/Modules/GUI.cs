// Stand-in for Unity's immediate-mode GUI (GUI): draws nothing, but keeps the last texture drawn and its
// rectangle for the host (StandInLastTexture, StandInLastRect); buttons are never pressed.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;

        public static Texture StandInLastTexture;
        public static Rect StandInLastRect;

        static GUI() { Engine.ResetStatics += () => { color = Color.white; depth = 0; StandInLastTexture = null; StandInLastRect = default; }; }

        public static void DrawTexture(Rect position, Texture image) { StandInLastTexture = image; StandInLastRect = position; }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
        public static void Label(Rect position, string text) { }
        public static bool Button(Rect position, string text) { return false; }
    }
}
