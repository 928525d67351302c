/*
 * Sends the online-payment action through a real socket round trip. The constructor rebuilds the
 * host database with table 401's session 41, held order 51 and one held line for dish 601. It
 * makes a new RSA key pair and starts the host server singleton on a free loopback port with the
 * private key and the action handler. Each test connects a HostClient with the public key, queues
 * every notice it raises, and waits on the queue by notice type: 1 after connecting, 3 for an
 * action response. Dispose stops the singleton so the next test can start it again.
 */
using System;
using System.Collections.Concurrent;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication.Extension;
using PeltaLin.HostExtension.Communication.Host;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using Xunit;
using static PeltaLin.Tests.HostService.HostDatabase;

namespace PeltaLin.Tests.HostDomain
{
    /// <summary>
    /// 在线支付 (action 4010, SelfServicePayOnlineAction) sent on behalf of a device through the host's socket server on
    /// 127.0.0.1 (HostClient to HostServer with the host's action handler, as HostSocketTests) over a host
    /// database holding a table's session and held order: the online payment is attached to the held order
    /// and the stock its added dish occupies comes back; a request without its order is refused.
    /// </summary>
    [Collection("Domain database")]
    public class HostSelfServicePayOnlineTests : IDisposable
    {
        /// <summary>
        /// This is the public half of the key pair made in the constructor, handed to each client's
        /// Init; the server gets the private half.
        /// </summary>
        private readonly string publicKey;
        private readonly int port;

        public HostSelfServicePayOnlineTests()
        {
            PeltaLin.Core.InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.Core.ILogger>(() => new PeltaLin.Infrastructure.Data.Log.Log4NetWrapper());
            HostService.HostDatabase.Create();
            Execute(@"
insert into tableStatus(userId, uid, groupUid, regionUid, tableUid, status, pendingOrderUid, rowVersion, del, updatedBy) values (1, 41, 410, 1, 401, 2, 51, 2, 0, 'dev-a');
insert into pendingOrder(uid, userId, tableUid, regionUid, tableStatusUid, totalAmount, unpaidAmount, state, sourceType, rowVersion, del, updatedBy)
 values (51, 1, 401, 1, 41, 30, 30, 0, 0, 4, 0, 'dev-a');
insert into pendingOrderItem(userId, uid, pendingOrderUid, productUid, quantity, subTotal, orderBatchUid, del) values (1, 511, 51, 601, 1, 10, 0, 0);");

            string privateKey;
            // Makes a new 1024-bit key pair for each test. ToXmlString(true) includes the private
            // parameters; ToXmlString(false) includes only the public ones.
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                privateKey = rsa.ToXmlString(true);
                publicKey = rsa.ToXmlString(false);
            }
            var server = HostServer.GetInstance();
            server.Init(10, 1024, privateKey);
            var logic = new ServerLogic();
            logic.SetEventCallback(new HostActionHandler());
            server.SetSocketHandler(logic);
            // Port 0 lets the system choose a port; ListenPort reads back the port actually bound.
            Assert.True(server.Start(new IPEndPoint(IPAddress.Loopback, 0)));
            port = server.ListenPort;
        }

        public void Dispose()
        {
            HostServer.GetInstance().Dispose();
            SQLiteConnection.ClearAllPools();
        }

        /// <summary>The paid held order as the terminal sends it: the table's session, the order and its dishes
        /// (dish 601 as held, dish 602 added) and the online payment.</summary>
        private static PaidPendingOrderRequestModel Paid()
        {
            return new PaidPendingOrderRequestModel
            {
                IsUseInventoryLock = true,
                TableStatus = new PeltaLin.Domain.Objects.TableStatus { Uid = 41, UserId = 1, RegionUid = 1, TableUid = 401, GroupUid = 410, RowVersion = 2 },
                Order = new PendingOrder { Uid = 51, UserId = 1, TableUid = 401, RegionUid = 1, TableStatusUid = 41, TotalAmount = 30 },
                OrderItems = new[]
                {
                    new PendingOrderItem { Uid = 511, UserId = 1, PendingOrderUid = 51, ProductUid = 601, Quantity = 1, SubTotal = 10 },
                    new PendingOrderItem { Uid = 512, UserId = 1, PendingOrderUid = 51, ProductUid = 602, Quantity = 2, SubTotal = 20 },
                },
                Payments = new[] { new PendingOrderPayment { Uid = 519, UserId = 1, PendingOrderUid = 51, PayMethodCode = 7, PayMethod = "WxPay", Amount = 30 } },
            };
        }

        [Fact]
        public void Paying_a_tables_held_order_online_attaches_the_payment_and_a_request_without_the_order_is_refused()
        {
            var client = new HostClient(false);
            var notices = new BlockingCollection<Tuple<int, int, object>>();
            client.Init("cashier", 1, 1, "dev-a", "token", publicKey);
            client.AddServer("127.0.0.1", port);
            // Every notice is queued with its type, code and data. Next below discards notices of
            // other types while it waits.
            client.NotifyHandler += (type, code, data, param) => notices.Add(Tuple.Create(type, code, data));
            try
            {
                Assert.True(client.BeginConnect());
                // Waits for a type 1 notice after BeginConnect before sending anything, and fails
                // with a timeout if none arrives within 10 seconds.
                Next(notices, 1);

                var response = Send(client, notices, ActionCodes.SelfServicePayOnline, Paid());

                Assert.True(response.Code == 0, response.Message);
                var dto = response.GetNotifyData<ChangeTableStatusAndPendingOrderSimpleDto>();
                var order = Assert.Single(dto.OrderExtends);
                Assert.Equal(30m, Assert.Single(order.Payments).Amount);
                // The seeded order version 4 comes back as 5, and the session's version 2 becomes
                // 3, as checked below.
                Assert.Equal(5L, order.Order.RowVersion);
                Assert.Equal(41L, Convert.ToInt64(Scalar("select tableStatusUid from pendingOrderPayment where uid = 519 and pendingOrderUid = 51")));
                Assert.Equal(3L, Convert.ToInt64(Scalar("select rowVersion from tableStatus where uid = 41")));
                // the added dish occupies its stock (operation type 0, as every held order's dishes)
                var occupied = Assert.Single(dto.ProductStockOccupationDetails);
                // Only dish 602 is listed, with quantity 2; dish 601 was already held and adds
                // nothing.
                Assert.Equal("602|2|0", occupied.ProductUid + "|" + occupied.StockChangeNum.ToString("0") + "|" + occupied.OperationType);

                var withoutOrder = Paid();
                withoutOrder.Order = null;
                var refused = Send(client, notices, ActionCodes.SelfServicePayOnline, withoutOrder);
                // Refused with code 300 and a message naming the Order parameter. The count of 1
                // below shows that no second payment was stored.
                Assert.Equal(300, refused.Code);
                Assert.Equal("请求参数\"Order\"无效！", refused.Message);
                Assert.Equal(1L, Convert.ToInt64(Scalar("select count(*) from pendingOrderPayment")));
            }
            finally
            {
                client.Dispose();
            }
        }

        [Fact]
        public void A_held_dish_ordered_again_on_a_second_line_occupies_the_added_quantity()
        {
            var client = new HostClient(false);
            var notices = new BlockingCollection<Tuple<int, int, object>>();
            client.Init("cashier", 1, 1, "dev-a", "token", publicKey);
            client.AddServer("127.0.0.1", port);
            client.NotifyHandler += (type, code, data, param) => notices.Add(Tuple.Create(type, code, data));
            try
            {
                Assert.True(client.BeginConnect());
                Next(notices, 1);

                // dish 601 is held once (line 511); two more portions of it come on a line of their own
                var paid = Paid();
                paid.OrderItems = new[]
                {
                    new PendingOrderItem { Uid = 511, UserId = 1, PendingOrderUid = 51, ProductUid = 601, Quantity = 1, SubTotal = 10 },
                    new PendingOrderItem { Uid = 512, UserId = 1, PendingOrderUid = 51, ProductUid = 601, Quantity = 2, SubTotal = 20 },
                };
                var response = Send(client, notices, ActionCodes.SelfServicePayOnline, paid);

                Assert.True(response.Code == 0, response.Message);
                var occupied = Assert.Single(response.GetNotifyData<ChangeTableStatusAndPendingOrderSimpleDto>().ProductStockOccupationDetails);
                Assert.Equal("601|2|0", occupied.ProductUid + "|" + occupied.StockChangeNum.ToString("0") + "|" + occupied.OperationType);
            }
            finally
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// Sends the action naming dev-a as the device it acts for, then takes the next type 3
        /// notice and casts its data to the response. A failed send puts its message into the
        /// assert.
        /// </summary>
        private static ActionResponse Send(HostClient client, BlockingCollection<Tuple<int, int, object>> notices, int actionType, object data)
        {
            // sent on behalf of the device, as the host's cluster link (ExtensionCluster) sends its actions
            string msg;
            Assert.True(client.SendActionRequest(actionType, data, new ActionRequestCallbackData(), "dev-a", out msg), msg);
            return (ActionResponse)Next(notices, 3).Item3;
        }

        /// <summary>
        /// Takes notices until one has the given type, discarding the others. Each wait lasts at
        /// most 10 seconds, and only a wait that ends empty throws, so a steady stream of other
        /// notices keeps it waiting.
        /// </summary>
        private static Tuple<int, int, object> Next(BlockingCollection<Tuple<int, int, object>> notices, int type)
        {
            Tuple<int, int, object> notice;
            while (notices.TryTake(out notice, 10000))
            {
                if (notice.Item1 == type) return notice;
            }
            throw new TimeoutException("no notice of type " + type);
        }
    }
}
