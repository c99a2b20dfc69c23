using System.Net;
using System.Net.Sockets;
using FenroVia.SyvaNo.Models;
using LearnHub;
using Xunit;

// The program's server addresses are static, so the tests that point them at a server run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyvaNo.Tests
{
    /// <summary>
    /// Starts the stand-in school service on a free loopback port and points the program at it.
    /// </summary>
    internal static class TestServer
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static LearnHubServer Start(string dataFile = null)
        {
            var server = dataFile == null ? new LearnHubServer(FreePort()) : new LearnHubServer(FreePort(), dataFile);
            server.Start();
            LocationInfoModel.Host = server.BaseUrl;
            LocationInfoModel.ApiHost = server.BaseUrl;
            return server;
        }
    }
}
