// Part of the UnityEngine.Networking stand-in: the one place where addresses are rewritten through
// UNITY_URL_MAP ("from=to" prefixes separated by ';'), so requests reach stand-in servers on this machine.
using System;

namespace StandIn
{
    public static class UrlMap
    {
        /// <summary>Without the setting, the game's two services go to the stand-in servers' default port.</summary>
        public const string Default = "https://api.gamecatalog.example/=http://127.0.0.1:5080/;https://discord.com/=http://127.0.0.1:5080/";

        /// <summary>Replaces the first matching "from" prefix of url by its "to"; read anew on each call.</summary>
        public static string Apply(string url)
        {
            string map = Environment.GetEnvironmentVariable("UNITY_URL_MAP");
            if (string.IsNullOrEmpty(map))
            {
                map = Default;
            }
            if (url == null)
            {
                return url;
            }
            foreach (string entry in map.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0 && url.StartsWith(entry.Substring(0, eq), StringComparison.OrdinalIgnoreCase))
                {
                    return entry.Substring(eq + 1) + url.Substring(eq);
                }
            }
            return url;
        }
    }
}
