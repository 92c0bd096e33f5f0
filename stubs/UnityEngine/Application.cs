// Stand-in for Unity's Application (UnityEngine): level loading (switched by UnityHost), platform facts, Quit, OpenURL.
using System;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_LoadedLevelName = "", s_PendingLevel;

        public static string loadedLevelName { get { return s_LoadedLevelName; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        // Inside a frame the level switches at the end of it; outside a frame at once.
        public static void LoadLevel(string name)
        {
            if (UnityHost.s_InFrame) s_PendingLevel = name;
            else UnityHost.SwitchLevel(name);
        }

        // The process is the host's to end: Quit tells the scripts, as Unity does before it exits.
        public static void Quit() { UnityHost.Broadcast("OnApplicationQuit"); }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }
}
