/*
 * Runs the scale tool's scheduled-transfer path end to end, using SQLite databases in a fresh temp
 * directory and a loopback TCP listener in place of the scale. The constructor repeats the tool's
 * start-up mapping. Each test inserts a scale rule, a due task and its products with raw SQL, then
 * calls ScaleOrderTaskRunner.Current.RunDueTasks. One test checks the PLU records the listener
 * receives and that the task is saved as status 1. The other points the rule at a closed port and
 * checks the task is saved as status 2, and in both a second run finds nothing due.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices;
using PeltaLin.ScaleTool;
using PeltaLin.ScaleTool.Models;
using Xunit;

namespace PeltaLin.Tests.ScaleTool
{
    using DBConnectionFactory = PeltaLin.Domain.Objects.DBConnectionFactory;

    /// <summary>
    /// The scale tool's transfer of a saved scale rule's task: App's start maps the tool's repository and
    /// the barcode scales by maker (App is a WPF application, so the test takes the same start steps), the
    /// rule's scale address is the one saved in the settings (127.0.0.1, a local listener standing in for
    /// the Dahua scale), and the task runner sends the task's products as PLU records and saves the result.
    /// </summary>
    [Collection("Domain database")]
    public class ScaleToolTaskTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own directory and so its own database files, because xUnit builds a
        /// new instance for every test.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "scaletool-" + Guid.NewGuid().ToString("N"));

        public ScaleToolTaskTests()
        {
            InstanceFactory.Current.MapDelegateIfNotExit<ILogger>(() => new Log4NetWrapper());
            ObjectInitializer.Initialize();
            // This runs before the directory switch, so no pooled PosDb connection still points at
            // the previous test's files.
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            DBConnectionFactory.UseBaseDirectory(dir);
            // App.OnStartup: the tool's system service makes its databases.
            var systemService = new ToolSystemServices();
            systemService.IfNotExitCreateDB(Databases.SystemDB);
            systemService.IfNotExitCreateDB(Databases.SyncDB);
            systemService.IfNotExitCreateDB(Databases.LogDB);
            systemService.IfNotExitCreateDB(Databases.UpDownOrderDB);
            // App.MapObjects: the tool's repository and the Dahua scale under its maker's key.
            InstanceFactory.Current.MapDelegateIfNotExit<IScaleToolRepository>(() => new ScaleToolRepository());
            // The key joins the prefix with the maker value, so only a lookup built from the same
            // prefix and maker value resolves to this device.
            InstanceFactory.Current.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => new DahuaBarcodeScaleDevice(), "BarcodeScaleDevice" + BarcodeScaleDeviceManufacturers.DaHua);
        }

        /// <summary>
        /// Releases the PosDb connections and every pooled SQLite handle, so the next test in the
        /// same serial collection starts with no handles on this test's files.
        /// </summary>
        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
        }

        private static void Exec(string sql, params object[] values)
        {
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                conn.ExecuteNonQuery(sql, values.Select((v, i) => new System.Data.SQLite.SQLiteParameter("@p" + i, v)).ToArray());
            }
        }

        /// <summary>
        /// Adds one product with its PLU code and links it to order 70, so it only makes sense
        /// alongside the task row with uid 70 that both tests insert.
        /// </summary>
        private static void Product(long uid, string barcode, string plu, decimal price)
        {
            Exec("INSERT INTO product (uid, name, barcode, sellPrice, shelfLife, enable, categoryUid) VALUES (@p0, @p1, @p2, @p3, 7, 1, 1)", uid, "P" + uid, barcode, price);
            Exec("INSERT INTO productCommonAttribute (productUid, pluCode) VALUES (@p0, @p1)", uid, plu);
            Exec("INSERT INTO ScaleSyncOrderTaskItem (orderUid, productUid) VALUES (70, @p0)", uid);
        }

        /// <summary>
        /// Accepts one connection and collects CR LF separated records until it has the requested
        /// number. If the sender closes first, it returns fewer and the count assertion fails
        /// instead of hanging.
        /// </summary>
        private static Task<List<string>> FakeScale(TcpListener listener, int records)
        {
            // LongRunning gives the blocking accept-and-read loop its own thread rather than a
            // pool thread.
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
                        int n = stream.Read(buffer, 0, buffer.Length);
                        if (n == 0) break;
                        line.Append(Encoding.Default.GetString(buffer, 0, n));
                        // Chunks pile up until the buffer ends with CR LF, so a batch split over
                        // several reads is counted only once it is complete. The listener then
                        // answers with one byte before the next batch.
                        if (line.ToString().EndsWith("\r\n"))
                        {
                            received.AddRange(line.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
                            line.Clear();
                            stream.Write(new byte[] { 0x30 }, 0, 1);
                        }
                    }
                }
                return received;
            }, TaskCreationOptions.LongRunning);
        }

        [Fact]
        public async Task TheProductsOfASavedRulesDueTaskReachTheScaleAndTheTaskIsMarkedExecuted()
        {
            // Port 0 lets the system pick a free port. The listener starts before FakeScale so
            // that the accept has something to wait on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var scale = FakeScale(listener, 2);
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The row's port '1' is not the listener's port, so records arrive only if the runner
            // uses the address saved by UpdateScaleIpPort below.
            Exec("INSERT INTO ScaleRule (uid, scaleName, brandName, modelName, ipAddress, portNumber, enable) VALUES (7, 'front', '大华', '大华条码秤', '127.0.0.1', '1', 1)");
            // The scale's address as the rule page saves it in the settings.
            new ScaleToolRepository().UpdateScaleIpPort(7, "127.0.0.1", port.ToString());
            // Status 0 with a schedule five minutes in the past makes the task due now.
            Exec("INSERT INTO ScaleSyncOrderTask (uid, orderNumber, ruleUid, operateType, priceType, productNum, status, scheduleDatetime) VALUES (70, 'T70', 7, 0, 0, 2, 0, @p0)", DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss.f"));
            Product(1, "2100012", "12", 12.5m);
            Product(2, "2100013", "13", 3m);
            Product(3, "21014", "14", 1m);   // a 5-digit code is no scale barcode here: not sent

            var ran = ScaleOrderTaskRunner.Current.RunDueTasks();
            var records = await scale;
            listener.Stop();

            // Only task 70 was run.
            Assert.Equal(70L, ran.Single().Uid);
            Assert.Equal(2, records.Count);
            // The expected prefix traced from product 1 is PLU 12 padded to 0012, then the barcode
            // 2100012, then the price 12.5 as hundredths padded to six digits, 001250. Product 2
            // gives 0013, 2100013 and 000300.
            Assert.StartsWith("!0V0012A2100012001250", records[0]);
            Assert.StartsWith("!0V0013A2100013000300", records[1]);
            var task = InstanceFactory.Current.GetInstance<IScaleToolRepository>().GetOrderTasks(1).Single();
            // Status 1 marks success here; the failure test expects 2.
            Assert.Equal(1, task.status);
            Assert.NotNull(task.finishedDatetime);
            Assert.Empty(ScaleOrderTaskRunner.Current.RunDueTasks());   // done: not due again
        }

        [Fact]
        public void ATaskWhoseScaleDoesNotAnswerIsSavedAsFailedAndNotRunAgain()
        {
            // Takes a free port and stops listening at once, so the connection to it is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();   // nothing listens there any more
            Exec("INSERT INTO ScaleRule (uid, scaleName, brandName, modelName, ipAddress, portNumber, enable) VALUES (7, 'front', '大华', '大华条码秤', '127.0.0.1', @p0, 1)", port.ToString());
            Exec("INSERT INTO ScaleSyncOrderTask (uid, orderNumber, ruleUid, operateType, priceType, productNum, status, scheduleDatetime) VALUES (70, 'T70', 7, 0, 0, 1, 0, @p0)", DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss.f"));
            Product(1, "2100012", "12", 12.5m);

            // Called with the task's uid, unlike the argument-less calls elsewhere.
            ScaleOrderTaskRunner.Current.RunDueTasks(70);

            var task = InstanceFactory.Current.GetInstance<IScaleToolRepository>().GetOrderTasks(1).Single();
            // A failed send still sets a finish time, and the last assertion shows a failed task
            // is not picked up as due again.
            Assert.Equal(2, task.status);
            Assert.NotNull(task.finishedDatetime);
            Assert.Empty(ScaleOrderTaskRunner.Current.RunDueTasks());
        }
    }
}
