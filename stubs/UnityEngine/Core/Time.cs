// Stand-in for UnityEngine.Time (Unity engine, not in the repo): game time advances by a fixed 1/60 s
// a frame, scaled by timeScale; the unscaled clocks advance by 1/60 s a frame regardless.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameLength = 1f / 60f;
        static double gameTime, unscaled;
        static float scale = 1f;
        // Unity wakes a loaded scene after the frame's time step: a scale set while it wakes counts from the frame after.
        static float? scaleBeforeLoad;

        public static float time => (float)gameTime;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime => deltaTime;
        public static float realtimeSinceStartup => (float)unscaled;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; scaleBeforeLoad = null; }
        }
        internal static double timeAsDouble => gameTime;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameLength;
            deltaTime = FrameLength * (scaleBeforeLoad ?? scale);
            scaleBeforeLoad = null;
            gameTime += deltaTime;
            unscaled += FrameLength;
        }

        internal static void LoadsWoken(float before) { if (scale != before) scaleBeforeLoad = before; }

        internal static void ResetTime()
        {
            scaleBeforeLoad = null;
            gameTime = 0; unscaled = 0; scale = 1f; frameCount = 0; deltaTime = 0f; unscaledDeltaTime = 0f;
        }
    }
}
