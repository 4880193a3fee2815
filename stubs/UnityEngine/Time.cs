// Stand-in for UnityEngine.Time (Unity engine, not available here): a simulated clock of 1/60 s a
// frame; deltaTime is scaled by timeScale, and is fixedDeltaTime inside FixedUpdate.
namespace UnityEngine
{
    public static class Time
    {
        private static float _deltaTime;
        private static float _smoothDeltaTime = PlayerLoop.FrameTime;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float deltaTime
        {
            get { return PlayerLoop.InFixedStep ? fixedDeltaTime : _deltaTime; }
        }

        public static float smoothDeltaTime
        {
            get { return _smoothDeltaTime; }
        }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = PlayerLoop.FrameTime;
            _deltaTime = PlayerLoop.FrameTime * timeScale;
            _smoothDeltaTime += (_deltaTime - _smoothDeltaTime) * 0.2f;
            time += _deltaTime;
            unscaledTime += unscaledDeltaTime;
            // Advances by the simulated frame time rather than by the wall clock as in Unity, so
            // it stays constant within a frame.
            realtimeSinceStartup += unscaledDeltaTime;
        }

        internal static void ResetClock()
        {
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            time = unscaledTime = realtimeSinceStartup = 0f;
            _deltaTime = unscaledDeltaTime = 0f;
            _smoothDeltaTime = PlayerLoop.FrameTime;
            frameCount = 0;
        }
    }
}
