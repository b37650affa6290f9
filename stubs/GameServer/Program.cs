// Stand-in for the RaceCentral backend's host: runs the server until Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// Usage: dotnet run --project stubs/GameServer -- [port]; the port defaults to 5080.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            Server server = Server.Start(port);
            server.Log = Console.WriteLine;
            Console.WriteLine("RaceCentral backend stand-in listening on " + server.Address + " (Ctrl+C stops it)");

            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.Wait();
            server.Stop();
        }
    }
}
