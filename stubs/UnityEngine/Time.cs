// Stand-in of Unity's Time: simulated clock advanced by EngineLoop's frames.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled seconds since the start (or the last EngineLoop.Reset).</summary>
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>Unscaled simulated seconds since the start (the stand-in has no real clock).</summary>
        internal static float realtimeSinceStartup { get; private set; }
        internal static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
