// Stand-in for the story server: the command line that starts it (--port N, default 5080; --data DIR).
using System;
using System.Threading;

namespace WelviDor.StoryServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            string data = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port) && port >= 0)
                    i++;
                else if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: StoryServer [--port N] [--data DIR]");
                    return 2;
                }
            }
            data = data ?? StoryServerHost.FindDataFolder();
            if (data == null)
            {
                Console.Error.WriteLine("[story-server] no data folder found; pass --data DIR");
                return 1;
            }

            using StoryServerHost server = new StoryServerHost(data);
            server.Start(port);
            Console.WriteLine($"[story-server] listening on {server.BaseUrl}/ (data: {server.DataFolder}); Ctrl+C stops");
            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.Wait();
            return 0;
        }
    }
}
