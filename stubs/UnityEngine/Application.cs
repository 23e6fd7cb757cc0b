// Stand-in for the Unity engine's application services: Application (persistentDataPath from the
// UNITY_PERSISTENT_DATA_PATH setting), QualitySettings, Handheld and Debug, which print to the console.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// The folder named by the UNITY_PERSISTENT_DATA_PATH setting, else ./save; made if missing.
        /// </summary>
        public static string persistentDataPath
        {
            // Read from UNITY_PERSISTENT_DATA_PATH or ./save, and the folder is created on each
            // read; Unity gives a folder defined by the platform.
            get
            {
                string path = Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Always Android here; Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static void OpenURL(string url)
        {
            Console.WriteLine("[open url] " + url);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("[vibrate]");
        }

        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
        }

        public static void StartActivityIndicator()
        {
            Console.WriteLine("[activity indicator on]");
        }

        public static void StopActivityIndicator()
        {
            Console.WriteLine("[activity indicator off]");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
}
