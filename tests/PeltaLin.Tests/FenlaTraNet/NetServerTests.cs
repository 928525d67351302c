/*
 * Checks a remote call round trip. A server on a free loopback port hosts a service named Calc.
 * The client invokes its NetMethod-marked method by service and method name. The return value
 * comes back as is, and an exception thrown inside the method arrives as a RemoteErrorException
 * that carries its message.
 */
using System;
using System.Net;
using System.Net.Sockets;
using FenlaTra.Net;
using Xunit;

namespace PeltaLin.Tests.FenlaTraNet
{
    public class NetServerTests
    {
        public class CalcService : NetService
        {
            public CalcService() : base("Calc") { }

            [NetMethod]
            public string Join(string text, int count)
            {
                if (count < 0) throw new ArgumentOutOfRangeException("count", "negative");
                return text + ":" + count;
            }
        }

        /// <summary>
        /// Binds port 0 so the system picks a free port, then releases it for the server to use.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void ClientInvokesServiceOverLoopback()
        {
            int port = FreePort();
            var server = new NetServer(port, null);
            server.AddService(new CalcService());
            server.Start();
            var client = new NetClientConnection("127.0.0.1", port, null);
            try
            {
                client.Connect(30000);

                Assert.Equal("ab:3", client.Invoke("Calc", "Join", "ab", 3));
                var error = Assert.Throws<RemoteErrorException>(() => client.Invoke("Calc", "Join", "ab", -1));
                Assert.StartsWith("negative", error.Message);
            }
            finally
            {
                client.Close();
                server.Stop();
            }
        }
    }
}
