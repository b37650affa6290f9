// Stand-in for UnityEngine.Time and UnityEngine.Screen: values the player loop advances and
// the host sets.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; private set; }
        // Unity's default fixed step; the player loop runs FixedUpdate once per step of game time.
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get; set; } = 1f;
        static float levelLoadTime;

        // Scaled time moves by dt * timeScale, real time by dt.
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }

        internal static void LevelLoaded() { levelLoadTime = time; }

        internal static void Clear()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;

        // There is no window here, so fullscreen changes nothing.
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Clear() { SetResolution(1920, 1080, true); }
    }
}
