// Stand-in for Unity's device statics (UnityEngine): SystemInfo, QualitySettings, Handheld, WWW.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return RuntimeInformation.OSDescription + " " + RuntimeInformation.OSArchitecture; } }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Handheld
    {
        // No vibration motor on the host.
        public static void Vibrate() { }
    }

    // Done at once: a file:// URL succeeds if the file exists; the host has no network.
    public sealed class WWW
    {
        readonly string m_Url, m_Error;
        WWW(string url)
        {
            m_Url = url;
            if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) m_Error = "Could not resolve host: no network";
            else if (!File.Exists(url.Substring(7))) m_Error = "Couldn't open file " + url.Substring(7);
        }
        public string url { get { return m_Url; } }
        public string error { get { return m_Error; } }
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
    }
}
