// Stand-in for UnityEngine.SystemInfo: the machine's real facts from .NET; no GPU is used here, so the
// graphics device is reported as the stand-in renderer.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int processorCount => Environment.ProcessorCount;
        public static string graphicsDeviceName => "Unity stand-in renderer (software, no GPU)";

        public static string processorType
        {
            get
            {
                try
                {
                    string line = File.Exists("/proc/cpuinfo") ? File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("model name")) : null;
                    if (line != null)
                    {
                        return line.Substring(line.IndexOf(':') + 1).Trim();
                    }
                }
                catch (IOException)
                {
                }
                return RuntimeInformation.ProcessArchitecture.ToString();
            }
        }

        /// <summary>The machine's memory in megabytes.</summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }
}
