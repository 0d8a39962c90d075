// Stand-in for the game engine (time): frame time advanced by the Host, 1/60 s per frame.
namespace UnityEngine
{
    public static class Time
    {
        const float Frame = 1f / 60f;
        static float s_timeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Fixed at 1/60 s and read-only in this stub, whereas Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => Frame;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get => s_timeScale;
            set => s_timeScale = value < 0f ? 0f : value;
        }

        internal static void Advance()
        {
            unscaledDeltaTime = Frame;
            deltaTime = Frame * s_timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            s_timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }
}
