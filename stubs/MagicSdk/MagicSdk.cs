// Stand-in for the MagicSdk ad/analytics SDK's MagicSDK.MagicSdk (ads and analytics are not rebuilt here).
using System;
using System.IO;

namespace MagicSDK
{
    /// <summary>
    /// Every call prints one line to standard output naming itself and its arguments. A video is
    /// always ready and the review check is always off. Online parameters come from the text file
    /// named by MAGICSDK_ONLINE_PARAMS, one <c>key&lt;TAB&gt;value</c> a line.
    /// </summary>
    public class MagicSdk : MagicSingleton<MagicSdk>
    {
        private const string OnlineParamsVariable = "MAGICSDK_ONLINE_PARAMS";

        private static void Print(string line)
        {
            Console.WriteLine("MagicSdk." + line);
        }

        /// <summary>
        /// The value of the first line whose key is <paramref name="key"/>; "" when the variable is
        /// unset, the file is missing or no line has that key. The file is read at every call.
        /// </summary>
        public string GetOnlineParam(string key)
        {
            string value = ReadOnlineParam(key);
            Print("GetOnlineParam(" + key + ") = \"" + value + "\"");
            return value;
        }

        private static string ReadOnlineParam(string key)
        {
            string path = Environment.GetEnvironmentVariable(OnlineParamsVariable);
            if (string.IsNullOrEmpty(path) || key == null || !File.Exists(path))
                return string.Empty;

            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (IOException)
            {
                return string.Empty;
            }
            catch (UnauthorizedAccessException)
            {
                return string.Empty;
            }

            foreach (string line in lines)
            {
                int tab = line.IndexOf('\t');
                if (tab < 0)
                    continue;
                if (line.Substring(0, tab).Trim() == key)
                    return line.Substring(tab + 1).TrimEnd('\r', '\n');
            }
            return string.Empty;
        }

        public bool HasVideo()
        {
            Print("HasVideo() = true");
            return true;
        }

        public void ShowVideo()
        {
            Print("ShowVideo()");
        }

        public void ShowInterstitial()
        {
            Print("ShowInterstitial()");
        }

        public void ShowBanner()
        {
            Print("ShowBanner()");
        }

        public void HideBanner()
        {
            Print("HideBanner()");
        }

        public void onEvent(string eventName)
        {
            Print("onEvent(" + eventName + ")");
        }

        public void onEvent(string eventName, string value)
        {
            Print("onEvent(" + eventName + ", " + value + ")");
        }

        public void startLevel(string level)
        {
            Print("startLevel(" + level + ")");
        }

        public void finishLevel(string level)
        {
            Print("finishLevel(" + level + ")");
        }

        public void failLevel(string level)
        {
            Print("failLevel(" + level + ")");
        }

        public void AdjustEvent(string eventToken)
        {
            Print("AdjustEvent(" + eventToken + ")");
        }

        public bool GetCheckCtrl()
        {
            Print("GetCheckCtrl() = false");
            return false;
        }
    }
}
