/*
 * Checks the data the Dahua and SiGang scale devices produce. One test sends a single product to a
 * loopback listener and checks the PLU record that arrives. Another checks that a product with an
 * empty PLU code makes DownloadPLU return false. The last checks that SiGang's CSV output quotes a
 * name containing a comma.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices;
using Xunit;

namespace PeltaLin.Tests.ScaleTool
{
    // The scale tool hands its products to a barcode-scale device; the Dahua device sends one
    // PLU record per product over TCP, so a loopback listener stands in for the scale.
    // Run alone: the device waits for its connect on the thread pool, which the parallel tests load.
    [CollectionDefinition("Scale serial", DisableParallelization = true)]
    public class ScaleSerial { }

    [Collection("Scale serial")]
    public class ScalePluTests
    {
        /// <summary>
        /// Accepts one connection and collects the given number of records, each ending in CRLF,
        /// writing one byte back after each record before reading on.
        /// </summary>
        static Task<List<string>> FakeScale(TcpListener listener, int records)
        {
            // LongRunning lets the blocking accept and reads run on their own thread rather than
            // wait for a pool thread.
            return Task.Factory.StartNew(() =>
            {
                var received = new List<string>();
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var buffer = new byte[4096];
                    var line = new StringBuilder();
                    while (received.Count < records)
                    {
                        // Text from successive reads accumulates in line, so a record split across
                        // several reads is kept whole until its CRLF arrives.
                        line.Append(Encoding.Default.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
                        if (line.ToString().EndsWith("\r\n"))
                        {
                            received.Add(line.ToString());
                            line.Clear();
                            stream.Write(new byte[] { 0x30 }, 0, 1);
                        }
                    }
                }
                return received;
            }, TaskCreationOptions.LongRunning);
        }

        [Fact]
        public async Task ProductIsSentAsPluRecordWithPaddedCodeAndPriceInCents()
        {
            // Port 0 lets the system pick a free port; the device reads it back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The fake scale is already waiting when DownloadPLU blocks on its send, and its task
            // is awaited only afterwards.
            var scale = FakeScale(listener, 1);
            var device = new ScaleDeviceSetting { Uid = "t1", Ip = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };
            var product = new ProductForBarcodeScaleDto { PluCode = "12", barcode = "2100012", name = "A", sellPrice = 12.5m, shelfLife = 7, isCounting = 1 };

            bool ok = new DahuaBarcodeScaleDevice().DownloadPLU(device, new[] { product }, out string msg);
            Assert.True(ok, msg);
            var record = (await scale)[0];
            listener.Stop();

            // PLU code "12" becomes "0012", price 12.5 becomes "001250" in cents, and shelf life 7
            // becomes "007".
            Assert.StartsWith("!0V0012A2100012" + "001250" + "1" + "000000" + "007" + "21" + "00", record);
            Assert.EndsWith("C00D00E\r\n", record);
        }

        [Fact]
        public void ProductWithoutPluStopsTheDownloadBeforeAnythingIsSent()
        {
            var device = new ScaleDeviceSetting { Uid = "t2", Ip = "127.0.0.1", Port = 1 };
            var products = new[] { new ProductForBarcodeScaleDto { PluCode = "", barcode = "21", name = "B" } };

            // Nothing listens on port 1, so the test needs no fake scale and checks only the
            // returned false.
            Assert.False(new DahuaBarcodeScaleDevice().DownloadPLU(device, products, out _));
        }

        [Fact]
        public void SiGangCsvKeepsANameWithACommaInOneColumn()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("PLUNo");
            table.Columns.Add("Commodity1");
            table.Columns.Add("UnitPrice");
            // The comma inside the name must not split it into a fourth column.
            table.Rows.Add("1", "Apple, red", "12.50");
            string file = System.IO.Path.GetTempFileName();

            SiGangBarcodeScaleDevice.SaveCsv(table, file);

            Assert.Equal("1,\"Apple, red\",12.50", System.IO.File.ReadAllLines(file)[0]);
            System.IO.File.Delete(file);
        }
    }
}
