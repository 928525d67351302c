/*
 * Runs the device's sale call against a terminal served by the test. Terminal accepts one
 * connection, decrypts the request with the device's own key, and writes a greeting and then an
 * encrypted answer. It returns the decrypted request so the test can check the JSON the device
 * sent as well as the device's verdict.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PeltaLin.Core;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    /// <summary>
    /// The YingRong card terminal of the device framework, driven against a terminal on
    /// 127.0.0.1: the amount goes in cents, AES-encrypted as hex, and the sale counts only when the
    /// terminal answers code 0 with the order paid.
    /// </summary>
    [Collection("Domain database")]
    public class YingRongPayDeviceTests : IDisposable
    {
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        public void Dispose()
        {
            till.Dispose();
        }

        /// <summary>
        /// Reads the device's private static aesKey by reflection, so the test's terminal encrypts
        /// and decrypts with the same key as the device. If the field is renamed, GetField returns
        /// null and the class fails to initialise.
        /// </summary>
        private static readonly string Key = (string)typeof(YingRongDevice).GetField("aesKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>
        /// Serves exactly one connection on a background task. The single Read expects the whole
        /// encrypted request to arrive at once, in at most 4096 bytes. The pauses keep the greeting
        /// and the answer apart and give the device time to read before the socket is disposed.
        /// </summary>
        private static Task<string> Terminal(TcpListener listener, string answer)
        {
            return Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var buffer = new byte[4096];
                    int read = stream.Read(buffer, 0, buffer.Length);
                    string request = YingRongDevice.Decrypt(Encoding.UTF8.GetString(buffer, 0, read), Key);
                    var hello = Encoding.UTF8.GetBytes("connected successful");
                    stream.Write(hello, 0, hello.Length);
                    Thread.Sleep(300);
                    var reply = Encoding.UTF8.GetBytes(YingRongDevice.Encrypt(answer, Key));
                    stream.Write(reply, 0, reply.Length);
                    Thread.Sleep(300);
                    return request;
                }
            });
        }

        [Fact]
        public void A_sale_is_sent_in_cents_and_counts_only_when_the_terminal_reports_it_paid()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the device.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var device = new YingRongDevice { IP = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, deviceSN = "SN-7" };

                var terminal = Terminal(listener, "{\"code\":\"0\",\"orderStatus\":\"1\"}");
                PayDeviceResult result;
                // Amount 12.34m goes out as orderAmount "1234", the amount times 100, as asserted
                // below.
                Assert.True(device.CallDevice(new PayDeviceRequest { TransactionType = TransactionType.Consumption, Amount = 12.34m }, out result));
                Assert.Equal("0", result.RetCode);
                // Result blocks until the terminal task has finished its exchange.
                var sent = JObject.Parse(terminal.Result);
                Assert.Equal("1234", (string)sent["orderAmount"]);
                Assert.Equal("SN-7", (string)sent["deviceNo"]);

                // the terminal answers, but the order is not paid
                terminal = Terminal(listener, "{\"code\":\"0\",\"orderStatus\":\"0\"}");
                Assert.False(device.CallDevice(new PayDeviceRequest { TransactionType = TransactionType.Consumption, Amount = 5m }, out result));
                // Waits for the terminal's exchange to end before the listener stops in finally.
                terminal.Wait();
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
