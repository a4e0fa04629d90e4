// Stand-in for the Discord webhook asset's SystemInfoHelper: the machine's facts as a Markdown list.
using UnityEngine;

namespace DiscordWebhook
{
    public static class SystemInfoHelper
    {
        public static string GetSystemInfoInMarkdownList()
        {
            return $"* OS: {SystemInfo.operatingSystem}\n" +
                   $"* Processor: {SystemInfo.processorType} ({SystemInfo.processorCount} threads)\n" +
                   $"* Memory: {SystemInfo.systemMemorySize} MB\n" +
                   $"* Graphics: {SystemInfo.graphicsDeviceName}\n" +
                   $"* Screen: {Screen.width}x{Screen.height} @ {Screen.currentResolution.refreshRate}Hz\n";
        }
    }
}
