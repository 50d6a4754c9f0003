// Stand-in for Unity's UnityEngine.SystemInfo (engine not available here).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>
    /// deviceModel here joins the CPU architecture and the machine name, not Unity's hardware
    /// model.
    /// </summary>
    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static string deviceModel
        {
            get { return RuntimeInformation.OSArchitecture + " " + Environment.MachineName; }
        }
    }
}
