/*
 * Drives TcpServer over a real loopback connection, sending two messages on one connection and
 * reading each reply. It also checks how HideInfoHelper masks a phone-length string and a text too
 * short to keep both ends.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Infrastructure.Net.Sockets;
using Xunit;

namespace PeltaLin.Tests.Infrastructure
{
    public class NetAndMaskingTests
    {
        [Fact]
        public void TcpServerHandsEachMessageToTheRouterAndSendsTheReply()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var server = new TcpServer(port, new ActionRouter(session =>
            {
                // A reply prefixed with "got " is sent only when Receive1 reports bytes received.
                if (session.Receive1(out byte[] bytes))
                {
                    session.Send(Encoding.UTF8.GetBytes("got " + Encoding.UTF8.GetString(bytes)));
                }
            }));
            server.Start();
            server.Listen();
            try
            {
                using (var client = new TcpClient("127.0.0.1", port))
                {
                    var stream = client.GetStream();
                    var buffer = new byte[64];
                    foreach (string message in new[] { "a1", "b2" })
                    {
                        // Each two-byte message gets its reply before the next is written, so the
                        // second exchange shows the same connection is still being served.
                        stream.Write(Encoding.UTF8.GetBytes(message), 0, 2);
                        int count = stream.Read(buffer, 0, buffer.Length);
                        Assert.Equal("got " + message, Encoding.UTF8.GetString(buffer, 0, count));
                    }
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void SensitiveInfoKeepsItsEndsOrFallsBackForShortText()
        {
            // Keeps the first 3 and last 4 characters and masks the 4 between them.
            Assert.Equal("138****5678", HideInfoHelper.HideSensitiveInfo("13812345678", 3, 4, false));
            // Keeping 3 + 2 characters would cover the whole four-character text, so the result is
            // four asterisks followed by the last two characters.
            Assert.Equal("****45", HideInfoHelper.HideSensitiveInfo("2345", 3, 2, false));
        }
    }
}
