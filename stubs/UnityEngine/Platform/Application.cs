// Stand-in for Unity's Application (UnityEngine core): paths, play state, OpenURL, Quit and the log callback.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static bool isPlaying { get; internal set; } = true;
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "DefaultCompany";

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-persistent", companyName, productName);
                Directory.CreateDirectory(p);
                return p.Replace('\\', '/');
            }
        }

        public static string LastOpenedUrl { get; private set; }
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// This only records and logs the URL, which Unity would hand to the platform to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit() => Quit(0);
        /// <summary>
        /// This only sets a flag and ignores exitCode, whereas a built Unity player exits.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (QuitRequested) return;
            QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static void ResetHostState()
        {
            isPlaying = true;
            QuitRequested = false;
            LastOpenedUrl = null;
        }
    }
}
