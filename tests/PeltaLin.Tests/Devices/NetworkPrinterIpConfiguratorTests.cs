/*
 * Runs NetworkPrinterIpConfigurator against a loopback TCP listener that plays the printer,
 * together with an adapter service that records its calls. When the printer is reachable, the
 * set-IP command goes straight to it over a new connection and no adapter is touched. When nothing
 * listens on the port, the configurator reconfigures each adapter onto the printer's subnet, tries
 * again, resets the adapter and finally throws. The test sets Port, retry counts, delays and
 * timeouts on the configurator before it calls ConfigurePrinterIp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.Devices
{
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.IpConfiguration;

    /// <summary>Changing a network ticket printer's IP: the printer is a TCP listener on 127.0.0.1
    /// (the configurator's Port points at it).</summary>
    public class NetworkPrinterIpConfiguratorTests
    {
        /// <summary>
        /// Offers a single adapter, eth0, and records each call as one space-joined string so that
        /// the whole sequence can be compared at once.
        /// </summary>
        private class RecordingAdapters : INetworkAdapterService
        {
            public readonly List<string> Calls = new List<string>();
            public IEnumerable<string> GetAdapterNames() { return new[] { "eth0" }; }
            public void ConfigureNetwork(string adapterName, string ipAddress, string gateway, string subnetMask)
            {
                Calls.Add(string.Join(" ", "configure", adapterName, ipAddress, gateway, subnetMask));
            }
            public void Reset(string adapterName) { Calls.Add("reset " + adapterName); }
        }

        [Fact]
        public void ReachablePrinterGetsTheSetIpCommandDirectly()
        {
            // Port 0 lets the operating system choose a free port, which is then read back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // The connection test closes without data; the command comes on the next connection.
                Task<byte[]> received = Task.Run(() =>
                {
                    while (true)
                    {
                        using (var client = listener.AcceptTcpClient())
                        using (var data = new MemoryStream())
                        {
                            // CopyTo reads until the configurator closes its side, so each
                            // connection is drained completely before its length is checked. An
                            // empty connection is dropped and the loop accepts the next one.
                            client.GetStream().CopyTo(data);
                            if (data.Length > 0) return data.ToArray();
                        }
                    }
                });
                var adapters = new RecordingAdapters();
                var stages = new List<PrinterIpConfigurationStage>();
                var configurator = new NetworkPrinterIpConfigurator(adapters) { Port = port };
                configurator.StatusChanged += (s, e) => stages.Add(e.Stage);

                configurator.ConfigurePrinterIp("127.0.0.1", "10.1.2.3");

                // The ten-second wait bounds the test if the command never arrives. The accept
                // loop has no exit of its own and stops when listener.Stop makes AcceptTcpClient
                // throw.
                Assert.True(received.Wait(10000));
                // Compared byte for byte, so any change to the command layout or to how the new
                // address is encoded fails this test.
                Assert.Equal(new byte[] { 0x1F, 0x1B, 0x1F, 0x91, 0x00, 0x49, 0x50, 10, 1, 2, 3 }, received.Result);
                // A printer that answers needs no adapter reconfiguration.
                Assert.Empty(adapters.Calls);
                // Only the last stage raised through StatusChanged is checked.
                Assert.Equal(PrinterIpConfigurationStage.ConfigurationSuccessful, stages[stages.Count - 1]);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void UnreachablePrinterIsTriedOverEachAdapterOnItsSubnetAndFails()
        {
            // Binding to port 0 and stopping straight away leaves a port that has no listener, so
            // connections to it are refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var adapters = new RecordingAdapters();
            // One send retry, no delay between connection tests and a two-second connect timeout
            // keep the failing path short.
            var configurator = new NetworkPrinterIpConfigurator(adapters)
            {
                Port = closedPort, SendRetries = 1, TestRetryDelayMs = 0, ConnectTimeoutMs = 2000
            };

            var error = Assert.Throws<InvalidOperationException>(() => configurator.ConfigurePrinterIp("127.0.0.9", "10.1.2.3"));

            Assert.Equal("Failed to configure printer IP on any adapter.", error.Message);
            // The expected calls show the single adapter set to another address on the printer's
            // subnet with a 24-bit mask and gateway, then reset when the command still fails,
            // before the exception is thrown.
            Assert.Equal(new[] { "configure eth0 127.0.0.2 127.0.0.1 255.255.255.0", "reset eth0" }, adapters.Calls);
        }
    }
}
