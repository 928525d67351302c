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
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Host;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication.Extension;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;
using PeltaLin.HostService.Services;
using PeltaLin.HostService.Services.Print;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;
using Xunit;
using HostPendingOrder = PeltaLin.HostExtension.Objects.PendingOrder;
using HostPendingOrderItem = PeltaLin.HostExtension.Objects.PendingOrderItem;

namespace PeltaLin.Tests.HostService
{
    using DBConnectionFactory = global::PeltaLin.Domain.Objects.DBConnectionFactory;
    using Databases = global::PeltaLin.Domain.Objects.Databases;
    using DatabaseContext = global::PeltaLin.Domain.Objects.DatabaseContext;

    /// <summary>
    /// The host service started the way its Windows service starts it (HostService.StartServer,
    /// as OnStart calls it) over a till posDB whose settings hold the host's RSA keys: its socket
    /// server on the listen port of the host (ServerConstant.DEFAULT_LISTEN_PORT), reached on
    /// 127.0.0.1 by a terminal's HostClient.
    /// </summary>
    [Collection("Domain database")]
    public class HostServiceStartTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "host-start-" + Guid.NewGuid().ToString("N"));
        private readonly string publicKey;
        private readonly global::PeltaLin.HostService.HostService service;
        // the start turns the till into a Chinese-food (table) till; other tests expect it as it was
        private readonly bool chineseFoodBefore = PosClientContext.IsChineseFood;

        public HostServiceStartTests()
        {
            InstanceFactory.Current.MapDelegateIfNotExit<ILogger>(() => new Log4NetWrapper());
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            DBConnectionFactory.UseBaseDirectory(dir);
            DatabaseContext.IfNotExitCreateDB(Databases.PosDb);
            // the store account the host serves (its UserId is the host's user)
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.AppData))
            {
                connection.ExecuteNonQuery("INSERT INTO owner (account, isMaster, type, UserId) VALUES ('store', 1, 0, '1')");
            }
            PeltaLin.Comm.Sqlite.SqliteHelper.Initialize(Path.Combine(dir, "PosDB", "posDB.db"));
            ObjectInitializer.Initialize();
            // the host's client context and system services, as its start maps them (ObjectsContainerConfig, App.OnStartup)
            InstanceFactory.Current.MapDelegate<global::PeltaLin.Domain.Objects.ClientContext>(() => new global::PeltaLin.HostService.HostClientContext(), null, true);
            InstanceFactory.Current.MapDelegateIfExitReplace<global::PeltaLin.Domain.Services.ISystemServices>(() => new global::PeltaLin.HostService.HostClientContext.HostClientServices());
            HostDatabase.Create();

            string privateKey;
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                privateKey = rsa.ToXmlString(true);
                publicKey = rsa.ToXmlString(false);
            }
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            settings.Set("HostRSAPrivateKey", privateKey);
            settings.Set("HostRSAPublicKey", publicKey);
            // This device is not the store's host: the start opens the socket server only, without
            // the cloud registration and broadcast loops.
            settings.Set(SystemSettingKey.IsHostServer, "0");
            // parallel ticket printers only from the port of the settings (none), not by probing the machine
            settings.Set(SystemSettingKey.AutoDeterminePrinterPortName, "0");

            service = new global::PeltaLin.HostService.HostService();
        }

        public void Dispose()
        {
            HostServer.GetInstance().Dispose();
            InstanceFactory.Current.RemoveMap<global::PeltaLin.Domain.Objects.ClientContext>(null);
            InstanceFactory.Current.RemoveMap<global::PeltaLin.Domain.Services.ISystemServices>(null);
            PosClientContext.IsChineseFood = chineseFoodBefore;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            DBConnectionFactory.CloseConnections(Databases.AppData);
            DBConnectionFactory.CloseConnections(Databases.Master);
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
        public void Start_opens_the_socket_server_and_a_pending_order_added_by_one_terminal_is_read_back_by_another()
        {
            string msg;
            Assert.True(service.StartServer(out msg), msg);
            Assert.Equal("1", ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.HostServiceStatus, ""));

            using (var cashier = new Terminal(publicKey, "dev-a"))
            {
                cashier.Next(1);
                var order = new HostPendingOrder { Uid = 801, TotalAmount = 30m, CreatedDateTime = DateTime.Now, UpdatedDateTime = DateTime.Now };
                var items = new List<HostPendingOrderItem>
                {
                    new HostPendingOrderItem { Uid = 8011, PendingOrderUid = 801, ProductName = "Noodles", Quantity = 2, CreatedDateTime = DateTime.Now, UpdatedDateTime = DateTime.Now }
                };
                Assert.Equal(0, cashier.Send(2001, new AddPendingOrderRequestModel { Order = order, OrderItems = items }).Code);
            }

            using (var waiter = new Terminal(publicKey, "dev-b"))
            {
                var scene = (InitSceneResponseModel)waiter.Next(1).Item3;
                var pending = scene.Orders.Single(o => o.Order.Uid == 801);
                Assert.Equal(30m, pending.Order.TotalAmount);
                Assert.Equal("Noodles", pending.Items.Single().ProductName);
            }
        }

        [Fact]
        public void The_kitchen_printing_the_start_sets_up_sends_a_dish_to_the_network_kitchen_printer_of_the_settings()
        {
            // The store's kitchen printer 31 is a network printer on this machine; dish 901 prints on it.
            ExecutePosDb("INSERT INTO userPrinter (uid, name, printType, printSize, printSort, address, deviceType, PrintMode) VALUES (31, 'Hot kitchen', 0, 1, 0, '127.0.0.1', 0, " + (int)PrintModeEnum.NetworkPrint + ")");
            ExecutePosDb("INSERT INTO cate (productUid, printerUids, sellState) VALUES (901, '31', 1)");
            // the store's options: 80 mm kitchen tickets
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.Master))
            {
                connection.ExecuteNonQuery("INSERT INTO userOption (userId, selectedKitchenPrinterTemplate, selectedTicketPrinterTemplate) VALUES (1, 80, 80)");
            }

            string msg;
            Assert.True(service.StartServer(out msg), msg);
            // the start registered the kitchen print service for kitchen print data
            Assert.IsType<KitchenTicketPrintService>(PrintReceiptService.GetInstances(new ClientPrintData { KitchenPrintData = new ClientPrintData_KitchenPrint() }).Single());

            // the dish's printer, and the kitchen printers the print service finds for a kitchen ticket
            Assert.Equal(new[] { "31" }, global::PosTouch.ProductPrinterManager.GetPrinterUIdsByProductUId(901, null, false));
            var printer = global::PosTouch.ProductPrinterManager.GetAddressByPrinterUIdInDB(31);
            var adapters = PrintServiceFactory.Create().PrecheckPrinterAdapter(PrintAction.KitchenTicket);

            // the kitchen ticket reader sends the printer's ticket to that network printer only
            var reader = new KitchenTicketDataReader();
            var ticket = new KictchenTicketPrintModel { PrintMode = printer.PrintMode, PrintAddress = printer.Address, DeviceId = printer.UId };
            var chosen = reader.Filter(adapters, PrintAction.KitchenTicket, ticket).Cast<NetPrinter>().Single();
            Assert.Equal("127.0.0.1", chosen.Address);
            Assert.Equal(9100, chosen.Port);
            Assert.Empty(reader.Filter(adapters, PrintAction.KitchenTicket, new KictchenTicketPrintModel { PrintMode = printer.PrintMode, PrintAddress = "127.0.0.2" }));
        }

        private void ExecutePosDb(string sql)
        {
            using (var connection = DBConnectionFactory.Create(Databases.PosDb))
            {
                connection.ExecuteNonQuery(sql);
            }
        }

        /// <summary>A terminal logged in to the host on 127.0.0.1; Notices collects what the host sends.</summary>
        private sealed class Terminal : IDisposable
        {
            public readonly HostClient Client = new HostClient(false);
            public readonly BlockingCollection<Tuple<int, int, object>> Notices = new BlockingCollection<Tuple<int, int, object>>();

            public Terminal(string publicKey, string deviceId)
            {
                Client.Init("cashier", 1, 1, deviceId, "token", publicKey);
                Client.AddServer("127.0.0.1", ServerConstant.DEFAULT_LISTEN_PORT);
                Client.NotifyHandler += (type, code, data, param) => Notices.Add(Tuple.Create(type, code, data));
                Assert.True(Client.BeginConnect());
            }

            public Tuple<int, int, object> Next(int type)
            {
                Tuple<int, int, object> notice;
                while (Notices.TryTake(out notice, 10000))
                {
                    if (notice.Item1 == type) return notice;
                }
                throw new TimeoutException("no notice of type " + type);
            }

            public ActionResponse Send(int actionType, object data)
            {
                string msg;
                Assert.True(Client.SendActionRequest(actionType, data, new ActionRequestCallbackData(), out msg), msg);
                return (ActionResponse)Next(3).Item3;
            }

            public void Dispose()
            {
                Client.Dispose();
            }
        }
    }
}
