/*
 * Engine stand-in: game time, moved on by EngineLoop with a fixed step so that runs repeat exactly.
 */
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1.0f;
        public static float fixedDeltaTime { get; set; } = EngineLoop.FrameStep;

        internal static void Reset()
        {
            time = 0.0f;
            deltaTime = 0.0f;
            unscaledDeltaTime = 0.0f;
            realtimeSinceStartup = 0.0f;
            frameCount = 0;
            timeScale = 1.0f;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            // This advances by the fixed step, not by the wall clock as in the engine.
            realtimeSinceStartup += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }
}
