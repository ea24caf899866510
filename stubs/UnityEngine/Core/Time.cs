// Stand-in for Unity's Time: a simulated clock that FrameLoop advances by a fixed step, so runs are repeatable.
namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta, unscaledDelta, levelLoadTime, frameTime;
        static bool inFixed;

        public static float time => inFixed ? fixedTime : frameTime;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime => unscaledDelta;
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// This advances with the simulated clock, not with wall time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => frameTime - levelLoadTime;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            unscaledTime += dt;
            frameDelta = System.Math.Min(dt, maximumDeltaTime) * timeScale;
            frameTime += frameDelta;
        }
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0 || fixedTime + fixedDeltaTime > frameTime + 1e-6f) return false;
            fixedTime += fixedDeltaTime;
            inFixed = true;
            return true;
        }
        internal static void EndFixedSteps() { inFixed = false; }
        internal static void LevelLoaded() { levelLoadTime = frameTime; }
        internal static void Reset()
        {
            frameCount = 0;
            frameTime = unscaledTime = fixedTime = levelLoadTime = frameDelta = unscaledDelta = 0;
            timeScale = 1f; fixedDeltaTime = 0.02f; maximumDeltaTime = 1f / 3f; inFixed = false;
        }
    }
}
