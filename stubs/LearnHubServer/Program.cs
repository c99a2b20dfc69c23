// Stand-in for the school's web service (learnhub.example), which can't be had.
// Usage: mono LearnHubServer.exe <port>   (serves http://127.0.0.1:<port>/ until Ctrl+C)
using System;
using System.Threading;

namespace LearnHub
{
    class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length == 0 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("Usage: LearnHubServer.exe <port>");
                return 1;
            }
            using (var server = new LearnHubServer(port))
            {
                server.Start();
                Console.WriteLine("LearnHub stand-in listening on " + server.BaseUrl);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
