// Stand-in for the product's cloud server (WebDAV, system info and the hb_api share routes), written for tests and local runs.
using System;
using System.Threading;

namespace Lanverio.Stubs.CloudServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            CloudServer server;
            try
            {
                server = CloudServer.Start(args);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("CloudServer: " + e.Message + " (options: see README.md)");
                return 1;
            }
            Console.WriteLine("Cloud server stand-in listening on " + server.Url + ", files in " + server.Root);
            // Runs until the process is stopped (Ctrl+C or kill).
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
