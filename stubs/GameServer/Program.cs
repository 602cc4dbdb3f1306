// Stand-in for the game's web server (not available here): runs the server on a port from the arguments
// (default 8080) until Enter or Ctrl+C. Usage: GameServer [PORT] [--root DIR] [--state DIR]
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            string root = null;
            string state = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--root" && i + 1 < args.Length)
                    root = args[++i];
                else if (args[i] == "--state" && i + 1 < args.Length)
                    state = args[++i];
                else if (!int.TryParse(args[i], out port) || port < 0 || port > 65535)
                {
                    Console.Error.WriteLine("usage: GameServer [PORT] [--root DIR] [--state DIR]");
                    return 2;
                }
            }
            using (Server server = Server.Start(port, root, state))
            {
                server.Log = Console.WriteLine;
                Console.WriteLine("GameServer on 127.0.0.1:" + server.Port + " (use as HTTP proxy: http_proxy=" + server.ProxyUrl + ")");
                Console.WriteLine("files: " + server.Root + "  state: " + server.StateDir);
                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                // Enter stops it; with no console input (end of input) only Ctrl+C or a signal does.
                Thread reader = new Thread(() => { if (Console.In.ReadLine() != null) stop.Set(); }) { IsBackground = true };
                reader.Start();
                stop.Wait();
            }
            return 0;
        }
    }
}
