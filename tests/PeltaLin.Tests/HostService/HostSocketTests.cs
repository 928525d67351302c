/*
 * Runs the host's socket server on loopback with its real action handler and database, connects
 * HostClient terminals to it and checks how pending orders travel between them. The Host fixture
 * is built once for the class, so every test shares the server and its database. For that reason
 * each test uses its own device ids and source numbers. A terminal queues every notice the host
 * sends, and Next takes the first one of a wanted type and drops the others.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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

namespace PeltaLin.Tests.HostService
{
    /// <summary>
    /// The host's socket server on 127.0.0.1 with its action handler over the host's database,
    /// driven by the terminal-side HostClient.
    /// </summary>
    [Collection("Domain database")]
    public class HostSocketTests : IClassFixture<HostSocketTests.Host>
    {
        public class Host : IDisposable
        {
            /// <summary>
            /// The XML public key is handed to each terminal, while the matching private key goes
            /// only to the server.
            /// </summary>
            public readonly string PublicKey;
            public readonly int Port;

            public Host()
            {
                HostDatabase.Create();

                string privateKey;
                using (var rsa = new RSACryptoServiceProvider(1024))
                {
                    privateKey = rsa.ToXmlString(true);
                    PublicKey = rsa.ToXmlString(false);
                }
                var server = HostServer.GetInstance();
                // The server gets the private half of the key pair generated above.
                server.Init(10, 1024, privateKey);
                var logic = new ServerLogic();
                logic.SetEventCallback(new HostActionHandler());
                server.SetSocketHandler(logic);
                // Port 0 lets the system pick a free port, and ListenPort reads back the one that
                // was bound.
                Assert.True(server.Start(new IPEndPoint(IPAddress.Loopback, 0)));
                Port = server.ListenPort;
            }

            public void Dispose()
            {
                HostServer.GetInstance().Dispose();
                // Clears pooled SQLite connections so the host database is no longer held open
                // after the class finishes.
                SQLiteConnection.ClearAllPools();
            }
        }

        /// <summary>
        /// A logged-in terminal; Notices collects what the host sends back (type, code, data).
        /// </summary>
        private sealed class Terminal : IDisposable
        {
            public readonly HostClient Client = new HostClient(false);
            public readonly BlockingCollection<Tuple<int, int, object>> Notices = new BlockingCollection<Tuple<int, int, object>>();

            public Terminal(Host host, string deviceId)
            {
                Client.Init("cashier", 1, 1, deviceId, "token", host.PublicKey);
                Client.AddServer("127.0.0.1", host.Port);
                // Every notice is queued whatever its type, so none is lost between a send and the
                // following Next.
                Client.NotifyHandler += (type, code, data, param) => Notices.Add(Tuple.Create(type, code, data));
                Assert.True(Client.BeginConnect());
            }

            public Tuple<int, int, object> Next(int type)
            {
                Tuple<int, int, object> notice;
                // Each take waits up to ten seconds, and a notice of another type is discarded.
                // The wait starts again after each discarded notice, so the total can exceed ten
                // seconds.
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
                // The reply to an action arrives as a type 3 notice whose data is the
                // ActionResponse. When sending fails, the assert message carries the client's own
                // error text.
                return (ActionResponse)Next(3).Item3;
            }

            public void Dispose()
            {
                Client.Dispose();
            }
        }

        private readonly Host host;

        public HostSocketTests(Host host)
        {
            this.host = host;
        }

        private static AddPendingOrderRequestModel Order(long uid, string sourceNumber, params string[] products)
        {
            var order = new PendingOrder
            {
                Uid = uid,
                TotalAmount = 12.5m,
                SourceType = PeltaLin.Domain.Objects.PendingOrderSourceType.SelfServiceOrder,
                SourceNumber = sourceNumber,
                CreatedDateTime = DateTime.Now,
                UpdatedDateTime = DateTime.Now
            };
            // Item uids are the order uid times 10 plus the product's index, so order 501 with one
            // product gets item 5010.
            var items = products.Select((p, i) => new PendingOrderItem
            {
                Uid = uid * 10 + i,
                PendingOrderUid = uid,
                ProductName = p,
                Quantity = 2,
                CreatedDateTime = DateTime.Now,
                UpdatedDateTime = DateTime.Now
            }).ToList();
            return new AddPendingOrderRequestModel { Order = order, OrderItems = items };
        }

        [Fact]
        public void AddedPendingOrderReachesOtherTerminals()
        {
            using (var kitchen = new Terminal(host, "dev-b"))
            using (var cashier = new Terminal(host, "dev-a"))
            {
                // Each terminal first receives a type 1 notice after connecting. Taking it here
                // keeps it from being mistaken for later traffic.
                kitchen.Next(1);
                cashier.Next(1);
                Assert.Equal(0, cashier.Send(2001, Order(501, "S-501", "Tea")).Code);

                // The kitchen hears of the cashier's 2001 action as a type 2 notice that lists one
                // ActionItem tagged with the sender's device id.
                var synced = (List<ActionItem>)kitchen.Next(2).Item3;
                Assert.Equal(2001, synced.Single().ActionType);
                Assert.Equal("dev-a", synced.Single().FromDeviceId);
            }

            using (var waiter = new Terminal(host, "dev-e"))
            {
                // A terminal that connects afterwards finds the order in its type 1 scene, which
                // shows the host stored it.
                var scene = (InitSceneResponseModel)waiter.Next(1).Item3;
                var order = scene.Orders.Single(o => o.Order.Uid == 501);
                Assert.Equal(12.5m, order.Order.TotalAmount);
                // The order built here sets no UserId, so the 1 is filled in on the host side.
                Assert.Equal(1, order.Order.UserId);
                Assert.Equal("Tea", order.Items.Single().ProductName);
            }
        }

        [Fact]
        public void SelfServiceOrderHeldTwiceIsCancelled()
        {
            using (var cashier = new Terminal(host, "dev-c"))
            {
                cashier.Next(1);
                Assert.Equal(0, cashier.Send(2001, Order(601, "S-601", "Rice")).Code);
                // A new uid with the same source number, S-601, is refused with code -1000 and the
                // host's message.
                var again = cashier.Send(2001, Order(602, "S-601", "Rice"));
                Assert.Equal(-1000, again.Code);
                Assert.Equal("该自助单已在其它分机挂单！", again.Message);
            }
        }

        [Fact]
        public void OrderWithoutItemsFails()
        {
            using (var cashier = new Terminal(host, "dev-d"))
            {
                cashier.Next(1);
                // No product names are given, so the order has no items, and the host answers with
                // code 300.
                var response = cashier.Send(2001, Order(701, "S-701"));
                Assert.Equal(300, response.Code);
            }
        }
    }
}
