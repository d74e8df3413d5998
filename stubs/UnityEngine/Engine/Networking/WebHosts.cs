// Stand-in for the network: maps host names to this machine for UnityWebRequest (setting UNITY_WEB_HOSTS).
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>
    /// UNITY_WEB_HOSTS holds comma- (or semicolon-) separated <c>key=target</c> pairs, e.g.
    /// <c>api.storyservice.example=127.0.0.1:5080,assets.example:8081=127.0.0.1:5080</c>. A key
    /// with a port matches that host and port; a key without one matches the host on any port
    /// (the host:port key wins). The target is <c>host[:port]</c> (port 80 when left out). A
    /// remapped request keeps path and query and always uses http.
    /// </summary>
    internal static class WebHosts
    {
        internal const string Variable = "UNITY_WEB_HOSTS";

        /// <summary>When set, used instead of the environment variable (host/tests).</summary>
        internal static string mappingOverride { get; set; }

        private static readonly object s_Lock = new object();
        private static string s_ParsedFrom;
        private static Dictionary<string, string> s_Map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The URI to contact for uri: remapped when a key matches, else uri itself.</summary>
        internal static Uri Map(Uri uri, out bool remapped)
        {
            remapped = false;
            Dictionary<string, string> map = Current();
            if (map.Count == 0)
                return uri;
            string host = uri.Host.ToLowerInvariant();
            if (!map.TryGetValue(host + ":" + uri.Port, out string target) && !map.TryGetValue(host, out target))
                return uri;
            string targetHost = target;
            int port = 80;
            int colon = target.LastIndexOf(':');
            if (colon > 0 && int.TryParse(target.Substring(colon + 1), out int parsed))
            {
                targetHost = target.Substring(0, colon);
                port = parsed;
            }
            remapped = true;
            UriBuilder builder = new UriBuilder(uri) { Scheme = Uri.UriSchemeHttp, Host = targetHost, Port = port };
            return builder.Uri;
        }

        private static Dictionary<string, string> Current()
        {
            string raw = mappingOverride ?? Environment.GetEnvironmentVariable(Variable) ?? "";
            lock (s_Lock)
            {
                if (raw == s_ParsedFrom)
                    return s_Map;
                Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string part in raw.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = part.IndexOf('=');
                    if (equals <= 0)
                        continue;
                    string key = part.Substring(0, equals).Trim().ToLowerInvariant();
                    string value = part.Substring(equals + 1).Trim();
                    if (key.Length > 0 && value.Length > 0)
                        map[key] = value;
                }
                s_ParsedFrom = raw;
                s_Map = map;
                return map;
            }
        }
    }
}
