/*
 * Builds a fresh domain over a SQLite database in its own temporary folder for each test. The
 * tests check which printer adapters PrintService picks from the till's settings, how a KDS task
 * writes and updates its history row, and how print and KDS history page together. They also check
 * that printer settings save by name and that PrintExecutor retries a task whose print threw.
 * xUnit makes a new instance per test, so the constructor and Dispose wrap each one, and Dispose
 * closes connections and pools before deleting the folder.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Devices
{
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;

    /// <summary>The device framework's printing and KDS history over the till's settings and db, with the
    /// printer settings and history repository ObjectInitializer maps.</summary>
    [Collection("Domain database")]
    public class PrintSettingsAndKdsHistoryTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's database apart from the others and from
        /// earlier runs.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "devices-" + Guid.NewGuid().ToString("N"));
        private readonly ISystemSettingRepository settings;

        public PrintSettingsAndKdsHistoryTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            settings.Set(SystemSettingKey.AutoDeterminePrinterPortName, "0");
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Pooled SQLite connections can keep the database file open; clearing the pools lets
            // Directory.Delete remove it.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ReceiptAndKitchenJobsGoToTheirConfiguredNetworkPrinters()
        {
            settings.Set(SystemSettingKey.CashierNetPrintAddress, "192.168.1.50");
            settings.Set(SystemSettingKey.KitchenPrintAddress, "192.168.1.60");
            var service = new PrintService();

            // The receipt printer is a single NetPrinter at the cashier address, on port 9100
            // although no port was set, and it is marked as the total printer; the kitchen ticket
            // goes to the kitchen address.
            var receipt = (NetPrinter)service.PrecheckPrinterAdapter(PrintAction.Ticket).Single();
            Assert.Equal("192.168.1.50:9100", receipt.Address + ":" + receipt.Port);
            Assert.True(receipt.Settings.IsTotalPrinter);
            Assert.Equal("192.168.1.60", ((NetPrinter)service.PrecheckPrinterAdapter(PrintAction.KitchenTicket).Single()).Address);
            Assert.Empty(service.PrecheckPrinterAdapter(PrintAction.Label));  // no label printer set
        }

        [Fact]
        public void OpenCloudPrintingReplacesTheCashierAddressAndASerialPortDefaultsTo9600Baud()
        {
            settings.Set(SystemSettingKey.CashierNetPrintAddress, "192.168.1.50");
            settings.Set(SystemSettingKey.TicketCloudPrintIsOpen, "1");
            settings.Set(SystemSettingKey.TicketCloudPrint, CloudPrint.NAME_Feie);
            settings.Set(SystemSettingKey.FeiECloudPrintSn, "SN-9");
            settings.Set(SystemSettingKey.SerialPortName, "COM3");

            // With cloud printing open, the cashier network printer gives way to a cloud printer
            // carrying the serial number setting, while the serial port printer still comes with
            // 9600 baud though no baud rate was set.
            var printers = new PrintService().PrecheckPrinterAdapter(PrintAction.Ticket);

            Assert.Equal("SN-9", printers.OfType<FeieCloudPrinter>().Single().SN);
            Assert.Empty(printers.OfType<NetPrinter>());
            var serial = printers.OfType<SerialPrinter>().Single();
            Assert.Equal("COM3@9600", serial.DeviceId + "@" + serial.BaudRate);
        }

        [Fact]
        public void KdsTaskRecordsItsHistoryOnceAndUpdatesItsStatus()
        {
            var task = new KdsTask(new CommonProperty { OrderSN = "T-1", DeviceName = "Hot line", DeviceId = 4 }, "192.168.1.70", "{\"dish\":\"noodles\"}");
            // Called twice, yet the table ends up holding a single row, so the second call adds no
            // history.
            task.CheckInitHistory();
            task.CheckInitHistory();
            task.History.Status = KdsSendState.Fail;
            task.History.TryCounter = 2;
            task.History.AddMessage("timeout");
            // The new status, try count and message reach that same row, the status stored as its
            // number.
            task.UpdateHistoryStatus();

            using (var conn = DBConnectionFactory.Create())
            {
                var row = conn.GetDataTable("SELECT * FROM kdshistory").Rows.Cast<System.Data.DataRow>().Single();
                Assert.Equal(task.History.Id, row["id"]);
                Assert.Equal("T-1|192.168.1.70|3|2|timeout", string.Join("|", row["orderSn"], row["deviceAddress"], row["status"], row["tryCounter"], row["errorMessage"]));
            }

            // A task rebuilt from its record for a resend keeps that record.
            var resend = new KdsTask(task.History);
            resend.CheckInitHistory();
            Assert.Same(task.History, resend.History);
        }

        [Fact]
        public void PagingThePrintAndKdsHistoryShowsEveryRecordOnSomePage()
        {
            var t = new DateTime(2026, 1, 2, 10, 0, 0);
            using (var conn = DBConnectionFactory.Create())
            {
                // Two print records and two KDS records, one minute apart from +4 down to +1
                // minutes, all fall inside the one-hour range starting at t.
                conn.ExecuteNonQuery("INSERT INTO PrintHistory (id, State, AddQueueTime) VALUES ('P-1', @state, @t1), ('P-2', @state, @t2)",
                    new SQLiteParameter("@state", (int)PrintState.Success), new SQLiteParameter("@t1", t.AddMinutes(4)), new SQLiteParameter("@t2", t.AddMinutes(3)));
            }
            new KdsHistoryRepository().SaveHistory(new KdsHistory { Id = "K-1", CreateTime = t.AddMinutes(2), UpdateTime = t });
            new KdsHistoryRepository().SaveHistory(new KdsHistory { Id = "K-2", CreateTime = t.AddMinutes(1), UpdateTime = t });

            var repository = new PrintHistoryRepository();
            int count;
            // Pages 1 and 2 with two entries each: the expected order is newest first across both
            // kinds, so the print records fill page 1 and the KDS records page 2, with none left
            // out or repeated.
            var pages = repository.GetTasks(-1, 0, t, t.AddHours(1), 1, 2, out count).Concat(repository.GetTasks(-1, 0, t, t.AddHours(1), 2, 2, out count));
            // Each entry pairs a print task in Key with a KDS history in Value; Key is null for a
            // KDS entry.
            Assert.Equal("P-1|P-2|K-1|K-2", string.Join("|", pages.Select(o => o.Key?.Id ?? o.Value.Id)));
        }

        [Fact]
        public void APrinterSettingSavedAgainByNameIsUpdated()
        {
            var repository = ObjectsContainer.GetObject<IPrinterSettingRepository>();
            repository.SaveByName(new WebPrinterSetting { name = "Front", ticketType = WebTicketType.Ticket, printerType = WebPrinterType.Serial, printerSize = PrintTemplateSize.Ticket80 });
            // The second save under the same name replaces the first one's ticket type, printer
            // type and size instead of adding a record.
            repository.SaveByName(new WebPrinterSetting { name = "Front", ticketType = WebTicketType.FreeTicket, printerType = WebPrinterType.Parallel, printerSize = PrintTemplateSize.Ticket58 });

            var saved = repository.QueryList().Single();
            Assert.Equal(WebTicketType.FreeTicket + "|" + WebPrinterType.Parallel + "|" + PrintTemplateSize.Ticket58, saved.ticketType + "|" + saved.printerType + "|" + saved.printerSize);
        }

        [Fact]
        public void ATaskWhosePrintThrowsIsPrintedOnTheRetry()
        {
            var printed = new System.Threading.ManualResetEventSlim();
            // PrintSuccessCallBack sets the event, so the wait ends only once some call to Print
            // has succeeded.
            var executor = new PrintExecutor { PrintAdapter = new ThrowsOncePrinter(), PrintSuccessCallBack = (t, p) => printed.Set() };
            executor.AddPrintTask(new PrintTask { Id = "P-1", AddQueueTime = DateTime.Now });
            executor.Restart();

            // The first call to Print throws, so this holds only if the executor catches it and
            // prints the task again within ten seconds.
            Assert.True(printed.Wait(10000));
        }

        private class ThrowsOncePrinter : IPrintAdapter
        {
            private int calls;
            public PrintAdapterType PrintAdapterType => PrintAdapterType.NetTicketPrinter;
            public string PrintExecutorId { get; set; }
            public bool Premise(PrintAction printAction) => true;
            public PrintAdapterSettings Settings { get; set; }
            public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
            {
                // Only the first call throws; calls is past zero on every later one.
                if (calls++ == 0) throw new System.IO.IOException("printer went offline");
                msg = string.Empty;
                return true;
            }
            public string GetPrintAdapterId() => "ThrowsOnce";
            public int? PrintSize => null;
            public PrintSortType PrintSortType => default(PrintSortType);
            public int? IsPrintDifTasteInSameProduct => null;
            public System.Collections.Generic.IEnumerable<IPrintAdapter> ReservePrintAdapters { get; set; }
        }
    }
}
