// Stand-in for UnityEngine.Time (Unity is not available here): advanced by Host.Step, one host frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += deltaTime;
            realtimeSinceStartup += dt;
            frameCount++;
        }
        internal static void Reset()
        {
            deltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
