// Stand-in for UnityEngine.Time (Unity engine, not available here): the clock the frame loop
// (EngineLoop) advances. Every figure comes from the deltas given to EngineLoop.Step, so tests get
// stepped time and a run in real time (EngineLoop.RunFor) gets real time.
namespace UnityEngine
{
    public static class Time
    {
        internal static double _time, _fixedTime, _unscaledTime, _levelLoadTime;
        internal static float _deltaTime, _unscaledDeltaTime;
        internal static bool _inFixedStep;
        static float _timeScale = 1f;

        // scaled game time at the start of this frame (the fixed step's time inside FixedUpdate)
        public static float time { get { return (float)(_inFixedStep ? _fixedTime : _time); } }
        public static float deltaTime { get { return _inFixedStep ? fixedDeltaTime : _deltaTime; } }
        public static float fixedTime { get { return (float)_fixedTime; } }
        public static float fixedDeltaTime = 0.02f;
        // the longest frame a run in real time lets the game see (slow frames are clipped)
        public static float maximumDeltaTime = 1f / 3f;
        public static float timeScale { get { return _timeScale; } set { _timeScale = value < 0f ? 0f : value; } }
        public static float unscaledTime { get { return (float)_unscaledTime; } }
        public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
        // the unscaled time of every frame so far (no time passes between frames)
        public static float realtimeSinceStartup { get { return (float)_unscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(_time - _levelLoadTime); } }
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount { get { return frameCount; } }

        internal static void BeginFrame(float unscaledDelta)
        {
            frameCount++;
            _unscaledDeltaTime = unscaledDelta;
            _unscaledTime += unscaledDelta;
            _deltaTime = unscaledDelta * _timeScale;
            _time += _deltaTime;
        }

        internal static void Reset()
        {
            _time = _fixedTime = _unscaledTime = _levelLoadTime = 0;
            _deltaTime = _unscaledDeltaTime = 0f;
            _inFixedStep = false;
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
