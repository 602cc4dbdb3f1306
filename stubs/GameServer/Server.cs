// Stand-in for the game's web server (not available here): answers the game's addresses as an HTTP proxy
// on 127.0.0.1 receives them, from files under www/<host>/<path>, and computes the daily-login answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        public const string StateDirVariable = "GAMESERVER_STATE_DIR";
        const string DailyLoginHost = "rewards.example";
        const string DailyLoginPath = "/game/getPlayerLoginInterval.php";

        readonly TcpListener _listener;
        readonly CancellationTokenSource _stop = new CancellationTokenSource();
        readonly DailyLogins _logins;

        public int Port { get; private set; }
        public string Root { get; private set; }
        public string StateDir { get; private set; }
        public string ProxyUrl => "http://127.0.0.1:" + Port + "/";
        // The server's clock for the daily login; tests may set another.
        public Func<DateTime> Clock { get; set; } = () => DateTime.Now;
        // Receives one line per request when set.
        public Action<string> Log { get; set; }

        Server(int port, string root, string stateDir)
        {
            Root = Path.GetFullPath(root ?? Path.Combine(AppContext.BaseDirectory, "www"));
            StateDir = Path.GetFullPath(stateDir ?? Environment.GetEnvironmentVariable(StateDirVariable) ?? Path.Combine(Path.GetTempPath(), "GameServer-state"));
            _logins = new DailyLogins(Path.Combine(StateDir, "dailyLogins.json"));
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public static Server Start(int port = 0, string root = null, string stateDir = null)
        {
            Server server = new Server(port, root, stateDir);
            Task.Run(server.AcceptLoop);
            return server;
        }

        public void Dispose()
        {
            if (_stop.IsCancellationRequested)
                return;
            _stop.Cancel();
            _listener.Stop();
        }

        async Task AcceptLoop()
        {
            while (!_stop.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync(_stop.Token);
                }
                catch (Exception)
                {
                    if (_stop.IsCancellationRequested)
                        return;
                    continue;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 10000;
                    Request request = await Request.Read(stream, _stop.Token);
                    if (request == null)
                        return;
                    Response response = Answer(request);
                    Log?.Invoke(request.Method + " http://" + request.Host + request.Path + (request.Query.Length > 0 ? "?" + request.Query : "") + " -> " + response.Status);
                    await response.Write(stream, request.Method == "HEAD");
                }
                catch (Exception e)
                {
                    if (!_stop.IsCancellationRequested)
                        Log?.Invoke("request failed: " + e.Message);
                }
            }
        }

        Response Answer(Request request)
        {
            if (request.Method != "GET" && request.Method != "HEAD" && request.Method != "POST")
                return Response.Text(405, "Method Not Allowed", "method not allowed\n");
            if (request.Host == DailyLoginHost && request.Path == DailyLoginPath)
                return DailyLogin(request);
            return File(request);
        }

        Response DailyLogin(Request request)
        {
            string deviceId;
            if (!request.Fields().TryGetValue("deviceId", out deviceId) || string.IsNullOrEmpty(deviceId))
                return Response.Text(400, "Bad Request", "deviceId missing\n");
            DailyLogins.Result result = _logins.Login(deviceId, Clock().Date);
            string json = "{\"firstLoginToday\":" + (result.FirstLoginToday ? 1 : 0) + ",\"consecutiveLogin\":" + result.ConsecutiveLogin + "}";
            return new Response(200, "OK", "application/json", Encoding.UTF8.GetBytes(json));
        }

        Response File(Request request)
        {
            string hostDir = Path.GetFullPath(Path.Combine(Root, request.Host));
            string relative = request.Path.TrimStart('/');
            if (request.Host.Length == 0 || request.Host.Contains("..") || relative.Length == 0)
                return NotFound();
            string file = Path.GetFullPath(Path.Combine(hostDir, relative));
            if (!file.StartsWith(hostDir + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !System.IO.File.Exists(file))
                return NotFound();
            byte[] bytes = System.IO.File.ReadAllBytes(file);
            return new Response(200, "OK", ContentType(file, bytes), bytes);
        }

        static Response NotFound()
        {
            return Response.Text(404, "Not Found", "not found\n");
        }

        static string ContentType(string file, byte[] bytes)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json":
                    return "application/json";
                case ".php":
                    // A script's answer: JSON when it starts like JSON, else a page.
                    string start = Encoding.UTF8.GetString(bytes, 0, Math.Min(bytes.Length, 64)).TrimStart('\uFEFF', ' ', '\t', '\r', '\n');
                    return start.StartsWith("{") || start.StartsWith("[") ? "application/json" : "text/html; charset=utf-8";
                case ".png":
                    return "image/png";
                case ".txt":
                    return "text/plain; charset=utf-8";
                case ".html":
                    return "text/html; charset=utf-8";
                default:
                    return "application/octet-stream";
            }
        }
    }
}
