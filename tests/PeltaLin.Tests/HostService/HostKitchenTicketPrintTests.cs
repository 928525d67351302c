using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication.Extension;
using PeltaLin.HostExtension.Communication.Host;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;
using PeltaLin.HostService.Services;
using PeltaLin.HostService.Services.Print;
using Xunit;

namespace PeltaLin.Tests.HostService
{
    using DBConnectionFactory = global::PeltaLin.Domain.Objects.DBConnectionFactory;
    using Databases = global::PeltaLin.Domain.Objects.Databases;
    using DatabaseContext = global::PeltaLin.Domain.Objects.DatabaseContext;
    using PendingOrder = global::PeltaLin.Domain.Objects.PendingOrder;
    using PendingOrderItem = global::PeltaLin.Domain.Objects.PendingOrderItem;
    using PendingOrderExtend = global::PeltaLin.Domain.Objects.PendingOrderExtend;

    /// <summary>
    /// A kitchen ticket of a terminal's order (a print receipt request with the order's kitchen
    /// print data, as action 3501 brings it): the host started as its service starts it
    /// (HostService.StartServer) prints it through its kitchen ticket print service on the store's
    /// kitchen printer, a network printer set in the settings at 127.0.0.1: a TCP listener there
    /// receives the ESC/POS bytes of the ticket.
    /// </summary>
    [Collection("Domain database")]
    public partial class HostKitchenTicketPrintTests : IDisposable
    {
        private const int PrinterPort = 9100;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "host-kitchen-" + Guid.NewGuid().ToString("N"));
        private readonly global::PeltaLin.HostService.HostService service;
        private readonly bool chineseFoodBefore = PosClientContext.IsChineseFood;

        public HostKitchenTicketPrintTests()
        {
            InstanceFactory.Current.MapDelegateIfNotExit<ILogger>(() => new Log4NetWrapper());
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            DBConnectionFactory.UseBaseDirectory(dir);
            DatabaseContext.IfNotExitCreateDB(Databases.PosDb);
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO owner (account, isMaster, type, UserId) VALUES ('store', 1, 0, '1')");
                // the store's kitchen printer 31: a network printer on this machine; dish 901 prints on it
                connection.ExecuteNonQuery("INSERT INTO userPrinter (uid, name, printType, printSize, printSort, address, deviceType, PrintMode) VALUES (31, 'Hot kitchen', 0, 1, 0, '127.0.0.1', 0, " + (int)PrintModeEnum.NetworkPrint + ")");
                connection.ExecuteNonQuery("INSERT INTO cate (productUid, printerUids, sellState) VALUES (901, '31', 1)");
                // the store's options: 80 mm kitchen tickets, and its 80 mm kitchen ticket template (one line per dish)
                connection.ExecuteNonQuery("INSERT INTO userOption (userId, selectedKitchenPrinterTemplate, selectedTicketPrinterTemplate, kitchenPrinterTemplate80) VALUES (1, 80, 80, @template)",
                    new SQLiteParameter("@template", "#{设备名}\n桌号：#{牌号}\n#item\n#{商品名称} x#{数量}\n#item\n"));
            }
            PeltaLin.Comm.Sqlite.SqliteHelper.Initialize(Path.Combine(dir, "PosDB", "posDB.db"));
            ObjectInitializer.Initialize();
            // the host's client context and system services, as its start maps them (ObjectsContainerConfig, App.OnStartup)
            InstanceFactory.Current.MapDelegate<global::PeltaLin.Domain.Objects.ClientContext>(() => new global::PeltaLin.HostService.HostClientContext(), null, true);
            InstanceFactory.Current.MapDelegateIfExitReplace<global::PeltaLin.Domain.Services.ISystemServices>(() => new global::PeltaLin.HostService.HostClientContext.HostClientServices());
            // the store options are cached across tests: read this store's
            ((global::PeltaLin.Domain.Repositories.Implementations.UserOptionRepository)ObjectsContainer.GetObject<IUserOptionRepository>()).ClearCache();
            HostDatabase.Create();

            string privateKey, publicKey;
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                privateKey = rsa.ToXmlString(true);
                publicKey = rsa.ToXmlString(false);
            }
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            settings.Set("HostRSAPrivateKey", privateKey);
            settings.Set("HostRSAPublicKey", publicKey);
            settings.Set(SystemSettingKey.IsHostServer, "0");
            settings.Set(SystemSettingKey.AutoDeterminePrinterPortName, "0");

            service = new global::PeltaLin.HostService.HostService();
        }

        public void Dispose()
        {
            HostServer.GetInstance().Dispose();
            InstanceFactory.Current.RemoveMap<global::PeltaLin.Domain.Objects.ClientContext>(null);
            InstanceFactory.Current.RemoveMap<global::PeltaLin.Domain.Services.ISystemServices>(null);
            PosClientContext.IsChineseFood = chineseFoodBefore;
            global::PosTouch.ProductPrinterManager.ClearUserPrinterCache(true);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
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
        public void A_kitchen_ticket_asked_by_a_terminal_reaches_the_network_kitchen_printer_as_escpos_bytes()
        {
            var listener = new TcpListener(IPAddress.Loopback, PrinterPort);
            listener.Start();
            try
            {
                var received = ReceiveAsync(listener);

                string msg;
                Assert.True(service.StartServer(out msg), msg);

                var order = new PendingOrder { Uid = 701, UserId = 1, TotalAmount = 24m, PeopleCount = 2, CreatedDateTime = DateTime.Now, UpdatedDateTime = DateTime.Now };
                var item = new PendingOrderItem { Uid = 7011, UserId = 1, PendingOrderUid = 701, ProductUid = 901, ProductName = "Noodles", Quantity = 2, SellPrice = 12m, CreatedDateTime = DateTime.Now, UpdatedDateTime = DateTime.Now };
                var request = new PrintReceiptRequestModel
                {
                    PendingOrderExtends = new[] { new PendingOrderExtend { Order = order, Items = new[] { item } } },
                    ClientPrintData = new ClientPrintData { KitchenPrintData = new ClientPrintData_KitchenPrint { TableInfo = "A1", CashierName = "Ann" } }
                };

                // the kitchen print service the start registered for kitchen print data, taking the
                // request as its request thread does (the thread first refreshes the tool window's
                // combo cache, a WPF view model, so the test starts below it)
                var kitchen = (KitchenTicketPrintService)PrintReceiptService.GetInstances(request.ClientPrintData).Single();
                request.UserId = 1;
                request.FromDeviceId = "dev-k";
                var context = new PrintSRContext(request);
                kitchen.AddPrintSRContext(context);
                Assert.True(kitchen.DoKitchenPrint(context, out msg), msg);

                Assert.True(received.Wait(TimeSpan.FromSeconds(30)), "no print reached the kitchen printer at 127.0.0.1:" + PrinterPort);

                byte[] bytes = received.Result;
                // ESC @ (initialise) opens an ESC/POS ticket; the dish and its quantity are printed
                string text = Encoding.GetEncoding("GB18030").GetString(bytes);
                Assert.True(IndexOf(bytes, new byte[] { 0x1B, 0x40 }) >= 0, "no ESC @ in " + BitConverter.ToString(bytes.Take(32).ToArray()));
                Assert.True(text.Contains("Noodles"), BitConverter.ToString(bytes));
                // headed with the kitchen printer's name and the table of the order
                Assert.Contains("Hot kitchen", text);
                Assert.Contains("桌号", text);
                Assert.Contains("A1\n", text);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void A_reprint_asked_by_a_failed_tasks_id_alone_is_taken_by_the_kitchen_print_service()
        {
            string msg;
            Assert.True(service.StartServer(out msg), msg);

            // the failed-print popup's retry: only the print task id, no print data
            var response = new PrintReceiptAction().BuildAndSend(new PrintReceiptRequestModel { UserId = 1, FromDeviceId = "dev-k", PrintTaskId = "T1" });

            // accepted by the kitchen print service (which reprints on its own thread)
            Assert.NotNull(response);
            Assert.Equal(0, response.Code);
        }

        /// <summary>
        /// The kitchen printer: the bytes of the first connection, read until the host goes quiet;
        /// like an ESC/POS printer it answers each real-time status request (DLE EOT n) with an
        /// "online, no error" status byte (0x12).
        /// </summary>
        internal static Task<byte[]> ReceiveAsync(TcpListener listener)
        {
            return Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var buffer = new MemoryStream();
                    var chunk = new byte[4096];
                    client.ReceiveTimeout = 3000;
                    try
                    {
                        int n;
                        while ((n = stream.Read(chunk, 0, chunk.Length)) > 0)
                        {
                            buffer.Write(chunk, 0, n);
                            for (int i = 0; i + 2 < n; i++)
                            {
                                if (chunk[i] == 0x10 && chunk[i + 1] == 0x04)
                                {
                                    stream.WriteByte(0x12);
                                }
                            }
                        }
                    }
                    catch (IOException)
                    {
                        // the host keeps the connection open: the ticket is what came before it went quiet
                    }
                    return buffer.ToArray();
                }
            });
        }

        internal static int IndexOf(byte[] haystack, byte[] needle)
        {
            for (int i = 0; i + needle.Length <= haystack.Length; i++)
            {
                if (!needle.Where((b, j) => haystack[i + j] != b).Any())
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
