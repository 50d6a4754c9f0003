// Stand-in for Unity's UnityEngine.Application (engine not available here).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Always false in this stub; Unity gives true when the player runs on a mobile platform.
        /// </summary>
        public static bool isMobilePlatform { get { return false; } }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// This stub returns a fixed "1.0"; Unity returns the version set in the project's Player
        /// Settings.
        /// </summary>
        public static string version { get { return "1.0"; } }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// UNITY_PERSISTENT_DATA_PATH if set, else the user's local application data folder + "FenvaNix".
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (!string.IsNullOrEmpty(env)) return env;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FenvaNix");
            }
        }

        /// Prints the URL that would be opened.
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("Application.OpenURL: " + url);
            Console.Out.Flush();
        }
    }
}
