// Stand-in for Unity's UnityEngine.Time: advanced by EngineLoop.Step, not by the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        static float m_DeltaTime;
        static float m_TimeScale = 1f;
        internal static bool inFixedStep;
        static float levelLoadTime;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// The value here grows only by the dt passed to Advance, so it follows the simulated
        /// steps, while Unity's realtimeSinceStartup reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : m_DeltaTime; } }

        public static float timeScale
        {
            get { return m_TimeScale; }
            set { m_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            m_DeltaTime = Mathf.Min(dt, maximumDeltaTime) * m_TimeScale;
            time += m_DeltaTime;
            frameCount++;
        }

        internal static void LevelLoaded() { levelLoadTime = time; }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            m_DeltaTime = 0f;
            m_TimeScale = 1f;
            levelLoadTime = 0f;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
        }
    }
}
