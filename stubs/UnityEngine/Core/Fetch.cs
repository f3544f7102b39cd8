// Stand-in for the Unity engine (UnityEngine): the transfers behind WWW and UnityWebRequest: file://, jar:file://A!/B (the file A/B), plain paths, and http(s) to this machine only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class Fetch
    {
        internal byte[] data = new byte[0];
        internal string error;

        static readonly HttpClient sClient = new HttpClient(new HttpClientHandler { UseProxy = false });

        internal static Task<Fetch> Start(string url, byte[] body, Dictionary<string, string> headers)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return Http(url, body, headers);
            string path = url;
            // In Unity a jar:file URL is read from inside the archive A; here the part after !/ is
            // joined to A as a directory path and read from disk.
            if (url.StartsWith("jar:file://"))
            {
                path = url.Substring(11);
                int bang = path.IndexOf("!/");
                if (bang >= 0) path = path.Substring(0, bang) + "/" + path.Substring(bang + 2);
            }
            else if (url.StartsWith("file://")) path = url.Substring(7);
            else if (url.Contains("://")) return Task.FromResult(new Fetch { error = "Unsupported URL " + url });
            path = Uri.UnescapeDataString(path);
            Fetch f = new Fetch();
            if (File.Exists(path)) f.data = File.ReadAllBytes(path);
            else f.error = "Couldn't open file " + path;
            return Task.FromResult(f);
        }

        // The address a remote host stands for: GAME_HOST_MAP "host=addr[:port],...,*=addr"; every other host goes to 127.0.0.1.
        internal static string MapHost(string host, out int port)
        {
            port = -1;
            if (IsLoopback(host)) return host;
            string to = "127.0.0.1";
            string map = Environment.GetEnvironmentVariable("GAME_HOST_MAP");
            if (!string.IsNullOrEmpty(map))
                foreach (string pair in map.Split(','))
                {
                    int eq = pair.IndexOf('=');
                    if (eq < 0) continue;
                    string from = pair.Substring(0, eq).Trim();
                    if (from == "*" || string.Equals(from, host, StringComparison.OrdinalIgnoreCase)) { to = pair.Substring(eq + 1).Trim(); if (from != "*") break; }
                }
            int colon = to.LastIndexOf(':');
            if (colon > 0 && colon > to.LastIndexOf(']') && to.IndexOf(':') == colon) { port = int.Parse(to.Substring(colon + 1)); to = to.Substring(0, colon); }
            return to;
        }

        static bool IsLoopback(string host)
        {
            return host == "localhost" || (IPAddress.TryParse(host.Trim('[', ']'), out IPAddress ip) && IPAddress.IsLoopback(ip));
        }

        static async Task<Fetch> Http(string url, byte[] body, Dictionary<string, string> headers)
        {
            Fetch f = new Fetch();
            try
            {
                UriBuilder b = new UriBuilder(url);
                b.Host = MapHost(b.Host, out int port);
                if (port > 0) b.Port = port;
                // Unity would contact any host it can resolve; here a host that is still not a
                // loopback address after MapHost fails without any request being sent.
                if (!IsLoopback(b.Host)) { f.error = "Cannot resolve destination host " + b.Host + " (not a loopback address)"; return f; }
                HttpRequestMessage req = new HttpRequestMessage(body != null ? HttpMethod.Post : HttpMethod.Get, b.Uri);
                if (body != null) req.Content = new ByteArrayContent(body);
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage resp = await sClient.SendAsync(req).ConfigureAwait(false))
                {
                    f.data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) f.error = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                f.error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            return f;
        }
    }
}
