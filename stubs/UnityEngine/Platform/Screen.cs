// Stand-in for Unity's Screen, Resolution, FullScreenMode, QualitySettings, Cursor and Microphone (UnityEngine core/audio): plain state, no device behind it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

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
        public static float dpi => 96f;
        public static Resolution currentResolution => current;
        public static Resolution[] resolutions => (Resolution[])list.Clone();
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen { get => fullScreenMode != FullScreenMode.Windowed; set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        public static int sleepTimeout { get; set; } = -2;

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : current.refreshRate };
            fullScreenMode = fullscreenMode;
        }
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode) => SetResolution(width, height, fullscreenMode, 0);
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
            => SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, preferredRefreshRate);
    }

    public static class QualitySettings
    {
        static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int level = 5;
        public static string[] names => (string[])levels.Clone();
        public static int vSyncCount { get; set; } = 1;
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
        static readonly Dictionary<string, (AudioClip clip, DateTime start, int frequency)> recording = new();
        public static string[] HostDevices { get; set; } = Array.Empty<string>();
        public static string[] devices => (string[])(HostDevices ?? Array.Empty<string>()).Clone();

        static string Key(string deviceName) => string.IsNullOrEmpty(deviceName) ? (HostDevices?.Length > 0 ? HostDevices[0] : "") : deviceName;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            string key = Key(deviceName);
            if (key == "" || Array.IndexOf(HostDevices, key) < 0) { Debug.LogError("Starting microphone failed: no device '" + deviceName + "'"); return null; }
            var clip = AudioClip.Create("Microphone", Math.Max(1, lengthSec * frequency), 1, frequency, false);
            recording[key] = (clip, DateTime.UtcNow, frequency);
            return clip;
        }
        public static void End(string deviceName) => recording.Remove(Key(deviceName));
        public static bool IsRecording(string deviceName) => recording.ContainsKey(Key(deviceName));
        public static int GetPosition(string deviceName)
        {
            if (!recording.TryGetValue(Key(deviceName), out var r)) return 0;
            long pos = (long)((DateTime.UtcNow - r.start).TotalSeconds * r.frequency);
            return (int)(pos % Math.Max(1, r.clip.samples));
        }
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }
    }
}
