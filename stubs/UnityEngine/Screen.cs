// Stand-in for Unity's Screen and ScreenOrientation (UnityEngine): the display size and orientation settings.
using System;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// Starts at 1024 by 768; SetResolution changes the size at once and ignores fullscreen,
        /// while Unity applies a switch after the current frame.
        /// </summary>
        static int s_Width = 1024, s_Height = 768;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        // The host sets the size with this too.
        public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool showCursor { get; set; } = true;

        internal static void Reset()
        {
            s_Width = 1024; s_Height = 768;
            orientation = ScreenOrientation.LandscapeLeft;
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
            showCursor = true;
        }
    }
}
