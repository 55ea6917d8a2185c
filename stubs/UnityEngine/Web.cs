// Stand-in for the Unity engine's web requests (UnityEngine.WWW). file:// reads the file; http(s) goes out for
// real only to loopback, or to a host that the environment variable STANDIN_HOSTS maps to loopback
// ("api.host.example=127.0.0.1:5050;other.example=127.0.0.1:5051"); any other address fails at once, as
// when offline. A request in flight is waited for at the end of the frame, so it completes within a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private static readonly List<WWW> inFlight = new List<WWW>();
        private static bool hooked;

        private readonly string urlField;
        private Task<(byte[] bytes, string error)> task;
        private byte[] bytesField = new byte[0];
        private string errorField;
        private bool done;

        public WWW(string url)
        {
            urlField = url;
            if (!hooked) { hooked = true; EngineHost.FrameTick += WaitForRequests; }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                var path = url.Substring("file://".Length).TrimStart('/');
                if (Path.DirectorySeparatorChar == '/') path = "/" + path;
                task = Task.Run(() => ReadFile(path));
                inFlight.Add(this);
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { Finish(null, "malformed URL"); return; }
            var target = Route(uri);
            if (target == null) { Finish(null, "Cannot resolve destination host"); return; }
            task = Get(target);
            inFlight.Add(this);
        }

        public string url => urlField;
        public bool isDone { get { Poll(); return done; } }
        public string error { get { Poll(); return errorField; } }
        public byte[] bytes { get { Poll(); return bytesField; } }
        public string text { get { Poll(); return System.Text.Encoding.UTF8.GetString(bytesField); } }
        public int bytesDownloaded { get { Poll(); return bytesField.Length; } }
        public override bool keepWaiting => !isDone;

        public void Dispose()
        {
            inFlight.Remove(this);
            if (!done) Finish(null, "aborted");
        }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);

        /// <summary>The address a request really goes to: loopback as written, a mapped host, else none.</summary>
        private static Uri Route(Uri uri)
        {
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return null;
            if (uri.IsLoopback) return uri;
            var map = (Environment.GetEnvironmentVariable("STANDIN_HOSTS") ?? "")
                .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('='))
                .FirstOrDefault(pair => pair.Length == 2 && string.Equals(pair[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase));
            if (map == null) return null;
            // A mapped address is always sent as plain http, even for an https URL, whereas the
            // engine makes the https request to the real host.
            var to = new UriBuilder(uri) { Scheme = Uri.UriSchemeHttp };
            var hostPort = map[1].Trim().Split(':');
            to.Host = hostPort[0];
            to.Port = hostPort.Length > 1 ? int.Parse(hostPort[1]) : 80;
            IPAddress address;
            return IPAddress.TryParse(to.Host, out address) && IPAddress.IsLoopback(address) || to.Host == "localhost" ? to.Uri : null;
        }

        private static async Task<(byte[], string)> Get(Uri uri)
        {
            try
            {
                using (var response = await client.GetAsync(uri).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e) { return (null, e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host"); }
        }

        private static (byte[], string) ReadFile(string path)
        {
            try { return (File.ReadAllBytes(path), null); }
            catch (Exception) { return (null, "Couldn't open file " + path); }
        }

        private void Poll()
        {
            if (!done && task != null && task.IsCompleted) { inFlight.Remove(this); Finish(task.Result.bytes, task.Result.error); }
        }

        private void Finish(byte[] body, string failure)
        {
            bytesField = body ?? new byte[0];
            errorField = failure;
            done = true;
        }

        private static void WaitForRequests(float deltaTime)
        {
            foreach (var request in inFlight.ToList())
            {
                // The frame blocks here for up to 15 seconds per request, whereas the engine never
                // holds a frame for a download.
                if (!request.done) request.task.Wait(TimeSpan.FromSeconds(15));
                request.Poll();
            }
        }
    }
}
