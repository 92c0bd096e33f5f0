// Stand-in for Unity's Time (UnityEngine): frame times, driven by UnityHost.Frame.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_Realtime, s_TimeScale = 1f, s_FixedDeltaTime = 0.02f, s_MaximumDeltaTime = 1f / 3f;
        internal static int s_FrameCount;

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        /// <summary>
        /// realtimeSinceStartup here grows only by the dt that UnityHost.Frame passes to Advance.
        /// In Unity it reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_Realtime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
        public static float maximumDeltaTime { get { return s_MaximumDeltaTime; } set { s_MaximumDeltaTime = value; } }

        // One frame of dt real seconds: realtime advances by dt; game time by dt (at most maximumDeltaTime) * timeScale.
        internal static void Advance(float dt)
        {
            s_FrameCount++;
            s_Realtime += dt;
            s_DeltaTime = Math.Min(dt, s_MaximumDeltaTime) * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_Realtime = 0f;
            s_TimeScale = 1f; s_FixedDeltaTime = 0.02f; s_MaximumDeltaTime = 1f / 3f;
            s_FrameCount = 0;
        }
    }
}
