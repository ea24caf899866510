// Stand-in for Unity's Application: paths the player sets, quitting, log events and plain platform values.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static string data = Path.Combine(AppContext.BaseDirectory, "data");

        public static string dataPath { get { return data; } set { data = value; } }
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data", "StreamingAssets");
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");
        // False in a build; the player sets it when it plays from the project's plain configuration files, as the editor does.
        public static bool isEditor { get; set; }
        public static bool isPlaying => true;
        public static string productName { get; set; } = "Simulator";
        public static int targetFrameRate { get; set; } = -1;
        public static bool HasProLicense() => false;
        public static bool CanStreamedLevelBeLoaded(string levelName) => UnityEngine.SceneManagement.SceneManager.IsSceneRegistered(levelName);
        public static bool isQuitting { get; internal set; }

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;

        internal static bool HasLogListeners => logMessageReceived != null || logMessageReceivedThreaded != null;
        internal static void RaiseLog(string msg, string stack, LogType type)
        {
            logMessageReceived?.Invoke(msg, stack, type);
            logMessageReceivedThreaded?.Invoke(msg, stack, type);
        }

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            if (FrameLoop.QuitRequested) return;
            FrameLoop.QuitRequested = true;
            isQuitting = true;
            ExitCode = exitCode;
            FrameLoop.SendQuit();
            quitting?.Invoke();
        }
        public static int ExitCode { get; private set; }
        /// <summary>
        /// Empty here; Unity opens the URL in the system's default browser.
        /// </summary>
        public static void OpenURL(string url) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory here, while Unity's PlayerPrefs keeps them on disk between
        /// runs.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void DeleteAll() { values.Clear(); }
    }
}
