// Stand-in for the game's backend server: a plain HTTP server on loopback (a free port) that answers the
// data request with one data document (backend-data.json: a part per module, in the shape the modules
// read) and any image path (.png, .jpg) with a blank placeholder image. It keeps the requests it was given.
// The example and the tests start it and map the backend's host to it through STANDIN_HOSTS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Backend
{
    public sealed class BackendServer : IDisposable
    {
        /// <summary>The backend's host, as the game's data request names it.</summary>
        public const string HostName = "api.sample-studio.example";

        private static readonly byte[] BlankImage = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly byte[] document;
        private readonly List<string> requests = new List<string>();

        private BackendServer()
        {
            using (var stream = typeof(BackendServer).Assembly.GetManifestResourceStream("Backend.backend-data.json"))
            using (var reader = new StreamReader(stream)) document = Encoding.UTF8.GetBytes(reader.ReadToEnd());
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = nameof(BackendServer) }.Start();
        }

        /// <summary>Starts a server and maps the backend's host to it (STANDIN_HOSTS).</summary>
        public static BackendServer Start()
        {
            var server = new BackendServer();
            Environment.SetEnvironmentVariable("STANDIN_HOSTS", HostName + "=" + server.Address);
            return server;
        }

        public string Address => "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>The path and query of each request received, in order.</summary>
        public List<string> Requests { get { lock (requests) return new List<string>(requests); } }

        public void Dispose() => listener.Stop();

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                using (client)
                {
                    try { Answer(client.GetStream()); }
                    catch (IOException) { }
                }
            }
        }

        private void Answer(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var requestLine = reader.ReadLine() ?? "";
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            var target = requestLine.Split(' ').Length > 1 ? requestLine.Split(' ')[1] : "/";
            lock (requests) requests.Add(target);

            var path = target.Split('?')[0].ToLowerInvariant();
            byte[] body = null;
            var type = "application/json";
            if (path == "/") body = document;
            else if (path.EndsWith(".png") || path.EndsWith(".jpg")) { body = BlankImage; type = "image/png"; }

            var status = body == null ? "404 Not Found" : "200 OK";
            body = body ?? new byte[0];
            var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " +
                                               body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
