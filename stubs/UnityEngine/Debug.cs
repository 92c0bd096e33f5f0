// Stand-in for Unity's Debug (UnityEngine): log lines go to the standard error stream; drawing is a no-op.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        internal static void LogException(Exception exception) { UnityHost.s_Exceptions.Add(exception); Write("Exception: ", exception); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static void Write(string kind, object message) { Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString())); }
    }
}
