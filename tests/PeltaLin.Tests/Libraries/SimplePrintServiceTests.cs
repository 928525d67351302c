/*
 * Prints a two-field text template through SimplePrintService to a TCP listener on the loopback
 * address standing in for a network printer. It then checks that the bytes received hold ESC @ and
 * the GBK bytes of both values. Each instance points the domain at its own temporary till database
 * and deletes that folder on dispose.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace PeltaLin.Tests.Libraries
{
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;
    using PeltaLin.PrintService;
    using PeltaLin.Tests.HostService;
    using PrintObject = PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintObject;

    /// <summary>
    /// 070's simple print: a text template with two fields, filled from a PrintObject, goes through the
    /// device framework's print queue to the network printer the adapter settings name (a listener on
    /// 127.0.0.1), which receives the framework's ESC/POS bytes of the two values. The print queue keeps its
    /// history through the repository ObjectInitializer maps, over a temporary till database.
    /// </summary>
    [Collection("Domain database")]
    public class SimplePrintServiceTests : IDisposable
    {
        /// <summary>
        /// A folder unique to each test instance, so runs never share a till database.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "simple-print-" + Guid.NewGuid().ToString("N"));

        public SimplePrintServiceTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Pooled SQLite handles can keep the database file open, so the pools are cleared
            // before the folder is deleted; an IOException from a file still held is ignored.
            SQLiteConnection.ClearAllPools();
            try
            {
                Directory.Delete(dir, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void A_two_field_template_reaches_the_network_printer_as_escpos_bytes_of_both_values()
        {
            // Port 0 lets the system pick a free port, which is read back for the printer
            // settings.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // Receiving starts before the print, so the printer's connection is accepted as
                // soon as it arrives.
                var received = HostKitchenTicketPrintTests.ReceiveAsync(listener);
                var datas = new PrintObject
                {
                    Properties = new List<PrintProperty>
                    {
                        new PrintProperty<string> { Name = "店名", Value = "小厨" },
                        new PrintProperty<string> { Name = "合计", Value = "12.50" },
                    }
                };
                var settings = new PrintAdapterSettings { NetPrinters = new List<NetPrinterAddress> { new NetPrinterAddress { Address = "127.0.0.1", Port = port } } };

                // Each #{name} placeholder matches a PrintProperty Name, so the ticket text
                // becomes 店名：小厨 and 合计：12.50.
                new SimplePrintService().Print(PrintAction.Ticket, SimplePrintTicketSize.Ticket58, datas, "店名：#{店名}\n合计：#{合计}", settings);

                // Wait returns false if nothing arrives within 30 seconds, and the message names
                // the port.
                Assert.True(received.Wait(TimeSpan.FromSeconds(30)), "no print reached the printer at 127.0.0.1:" + port);
                byte[] bytes = received.Result;
                // Code page 936 is GBK, the encoding in which the test expects the Chinese value
                // to reach the printer.
                var gbk = Encoding.GetEncoding(936);
                // 0x1B 0x40 is ESC @, the ESC/POS command that initialises the printer.
                Assert.True(HostKitchenTicketPrintTests.IndexOf(bytes, new byte[] { 0x1B, 0x40 }) >= 0, "no ESC @ in " + BitConverter.ToString(bytes.Take(32).ToArray()));
                Assert.True(HostKitchenTicketPrintTests.IndexOf(bytes, gbk.GetBytes("小厨")) >= 0, BitConverter.ToString(bytes));
                Assert.True(HostKitchenTicketPrintTests.IndexOf(bytes, gbk.GetBytes("12.50")) >= 0, BitConverter.ToString(bytes));
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                listener.Stop();
            }
        }
    }
}
