// Stand-in for Unity's Screen, Resolution, FullScreenMode, QualitySettings, Cursor and Microphone (UnityEngine core/audio): plain state, no device behind it.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has ExclusiveFullScreen = 0, MaximizedWindow = 2 and Windowed = 3.
    /// </summary>
    public enum FullScreenMode { FullScreenWindow = 1 }
    /// <summary>
    /// Unity also has Locked = 1 and Confined = 2.
    /// </summary>
    public enum CursorLockMode { None = 0 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        static readonly Resolution[] list =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1366, height = 768, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 },
        };
        static Resolution current = list[3];
        public static int width => current.width;
        public static int height => current.height;
        public static Resolution[] resolutions => (Resolution[])list.Clone();

        /// <summary>
        /// The fullscreen mode is ignored here, while Unity applies it along with the size.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : current.refreshRate };
        }
    }

    public static class QualitySettings
    {
        static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int level = 5;
        public static string[] names => (string[])levels.Clone();
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Math.Clamp(index, 0, levels.Length - 1);
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }

    public static class Microphone
    {
        public static string[] HostDevices { get; set; } = Array.Empty<string>();
        public static string[] devices => (string[])(HostDevices ?? Array.Empty<string>()).Clone();
    }
}
