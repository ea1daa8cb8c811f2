// Stand-in for Unity's engine (UnityEngine.Time): fixed frames of 1/60 s stepped by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Frame = 1f / 60f;

        /// <summary>Scaled seconds since boot, kept in double so waits add up exactly.</summary>
        internal static double Exact;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Frame * timeScale;
        public static float smoothDeltaTime => deltaTime;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            Exact += deltaTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            Exact = 0;
            timeScale = 1f;
        }
    }
}
