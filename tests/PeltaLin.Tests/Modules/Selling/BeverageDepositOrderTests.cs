/*
 * Runs the beverage deposit service against an in-process fake store server. The constructor maps
 * the service, picks a free port and writes two area-domain rows pointing at that port. It also
 * swaps in a retail store account through reflection, then starts an HttpListener whose Serve loop
 * runs on a pool thread. Serve records every request in requests and answers through Answer, which
 * keeps the orders as JObjects in orders. Dispose undoes these steps. Two of the tests call the
 * mapper and view-model code directly and never reach the server.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.Selling
{
    using PeltaLin.BeverageDepositModule.Models;
    using PeltaLin.BeverageDepositModule.ViewModels;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// A beverage deposit (酒水寄存) saved and taken back through the beverage deposit module's
    /// service (BeverageDepositOrderService, as the module maps it), under its order editor and lists
    /// (WPF view models that do not run here): the editor's new deposit and its take-out are sent as
    /// the editor builds them (OrderEditorViewModel.Save, OnTackOutConfirm), the order list reads the
    /// orders back. The store server is a local HTTP server on 127.0.0.1 that the till's area-domain
    /// settings point to; it keeps the orders as the back office does.
    /// </summary>
    [Collection("Domain database")]
    public class BeverageDepositOrderTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "beverage-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// One listener per test instance, bound to the port chosen in the constructor and closed
        /// in Dispose.
        /// </summary>
        private readonly HttpListener listener = new HttpListener();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        /// <summary>
        /// Holds each request's path and parsed body in arrival order. Serve appends under a lock,
        /// and the test reads the list after each service call has returned.
        /// </summary>
        private readonly List<KeyValuePair<string, JObject>> requests = new List<KeyValuePair<string, JObject>>();
        /// <summary>
        /// Captured when the field initializers run, which is before the constructor replaces the
        /// account, so Dispose can put the original back.
        /// </summary>
        private readonly Owner accountBefore = SecurityContext.Account;
        /// <summary>
        /// The fake server's store of orders, guarded by a lock inside Answer.
        /// </summary>
        private readonly List<JObject> orders = new List<JObject>();

        public BeverageDepositOrderTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // the module's mapping of its service (ModuleMain.InitModuleConfig)
            InstanceFactory.Current.MapDelegateIfExitReplace<IBeverageDepositOrderService>(() => new BeverageDepositOrderService());
            // Binding to port 0 lets the operating system choose a free port. The listener is
            // stopped again so that HttpListener can take the same port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Both rows point to the same host and port under different context paths. The
                // first test expects its request under /peltalin-api2/.
                connection.ExecuteNonQuery("INSERT INTO areaDomainConfig(id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES (1, 1, 'peltalin-api', '', '127.0.0.1', " + port + ", 'http'), (2, 1, 'peltalin-api2', '', '127.0.0.1', " + port + ", 'http')");
            }
            // Clears the area-domain cache so the service reads the two rows just inserted instead
            // of addresses cached earlier.
            new AreaDomainServices().ClearAreaDomainCache();
            // The Account property is set through reflection, and Dispose restores the saved
            // account the same way.
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner("store01", "pw") { IndustryVersion = IndustryVersion.Retail });
            // HttpListener prefixes must end with a slash.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Serve is not awaited. It ends when the listener is closed and GetContext throws.
            Task.Run(Serve);
        }

        public void Dispose()
        {
            // Cancel stops the loop between requests, and Close unblocks a waiting GetContext so
            // Serve can return.
            stop.Cancel();
            listener.Close();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            new AreaDomainServices().ClearAreaDomainCache();
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void A_deposit_is_saved_listed_and_taken_back_bottle_by_bottle()
        {
            var service = InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>();
            string msg;

            // the editor's new deposit (开单): the customer and two bottles of one wine, kept a month
            var expires = DateTime.Today.AddDays(30);
            // The message returned through out is passed as the assertion message, so a failed
            // call shows the service's own reason.
            Assert.True(service.AddOrUpdateBeverageDepositOrder(new BeverageDepositOrderDto
            {
                customerName = "Ann",
                customerTel = "13800000001",
                areaNumber = "A1",
                remark = "VIP",
                cashierUid = 11,
                items = new List<BeverageDepositOrderItem>
                {
                    new BeverageDepositOrderItem { productUid = 801, depositQuantity = 2, residualRate = 1, expiredDateTime = expires, operateType = (int)OperateType.Add }
                }
            }, true, out msg), msg);
            Assert.Equal("/peltalin-api2/pos/v1/beverageDeposit/addDeposit", requests[0].Key);
            Assert.Equal("Ann", (string)requests[0].Value["dto"]["customerName"]);
            Assert.Equal(2M, (decimal)requests[0].Value["dto"]["items"][0]["depositQuantity"]);

            // the order list finds it by the customer, one line in the cabinet
            IEnumerable<BeverageDepositOrder> found;
            // Asks for page 1 with 20 per page, searches by "Ann" and reaches a year back.
            Assert.True(service.QueryBeverageDepositOrderDetails(1, 20, "Ann", DateTime.Today.AddYears(-1), out found, out msg), msg);
            var order = found.Single();
            // The number comes from Answer: the first order stored is numbered "BD" + 1 in four
            // digits.
            Assert.Equal("BD0001", order.orderNo);
            var line = order.orderItems.Single();
            Assert.Equal(2M, line.remainQuantity);
            // The fake server sends status 0 for a new line, so this also pins
            // OrderItemStatus.InProgress at 0.
            Assert.Equal((int)OrderItemStatus.InProgress, line.status);

            // the take-out page takes one bottle back (取酒), then the other
            Assert.True(service.TakeOutBeverageDepositOrder(new TakeOutBeverageDepositOrderDto
            {
                uid = order.uid,
                cashierUid = 11,
                tableNo = "T5",
                takeItems = new List<TakeOutBeverageDepositOrderItem> { new TakeOutBeverageDepositOrderItem { orderItemId = line.id, takeQuantity = 1 } }
            }, out msg), msg);
            Assert.True(service.QueryBeverageDepositOrderDetailByUids(new[] { order.uid }, out found, out msg), msg);
            // One of the two bottles has been taken, so 2 − 1 = 1 remains.
            Assert.Equal(1M, found.Single().orderItems.Single().remainQuantity);

            Assert.True(service.TakeOutBeverageDepositOrder(new TakeOutBeverageDepositOrderDto
            {
                uid = order.uid,
                cashierUid = 11,
                takeItems = new List<TakeOutBeverageDepositOrderItem> { new TakeOutBeverageDepositOrderItem { orderItemId = line.id, takeQuantity = 1 } }
            }, out msg), msg);
            Assert.True(service.QueryBeverageDepositOrderDetailByUids(new[] { order.uid }, out found, out msg), msg);
            var taken = found.Single().orderItems.Single();
            Assert.Equal(0M, taken.remainQuantity);
            // Answer sets status 1 once the remainder reaches 0, so TakenOut must equal 1.
            Assert.Equal((int)OrderItemStatus.TakenOut, taken.status);
            // Each take-out is expected to make exactly one call to the take-out endpoint.
            Assert.Equal(new[] { "takeDepoist", "takeDepoist" }, requests.Where(o => o.Key.EndsWith("takeDepoist")).Select(o => o.Key.Split('/').Last()).ToArray());
            Assert.Equal(order.uid, (long)requests.First(o => o.Key.EndsWith("takeDepoist")).Value["dto"]["uid"]);
        }

        [Fact]
        public void An_approved_request_confirms_the_order_with_the_table_card_and_the_bottles_left_that_it_carried()
        {
            // the editor's request for an order with one of three bottles left, as the store server hands it back for approval
            var request = BeverageDepositRequestOrderDomainMapper.ToCreateRequest(new BeverageDepositOrderDto
            {
                orderUid = 5001,
                tableCardNo = "K8",
                items = new List<BeverageDepositOrderItem> { new BeverageDepositOrderItem { id = 1, productUid = 801, depositQuantity = 3, remainQuantity = 1 } }
            }, "Ann");
            // The JSON round trip stands in for the request the store server hands back after
            // approval.
            var approved = JObject.FromObject(request).ToObject<BeverageDepositRequestOrderDto>();

            var order = BeverageDepositRequestOrderDomainMapper.ToConfirmedOrder(approved, 5001);
            Assert.Equal("K8", order.tableCardNo);
            // Both the deposited 3 and the remaining 1 should come through the create and confirm
            // mappings unchanged.
            Assert.Equal(new[] { 3M, 1M }, new[] { order.items.Single().depositQuantity, order.items.Single().remainQuantity });
        }

        [Fact]
        public void Expired_lines_chosen_for_batch_back_to_stock_go_back_one_request_per_order_at_their_buy_price()
        {
            var lines = new[]
            {
                new BeverageDepositOrderItemForBack { id = 1, beveragedepositorderUid = 5001, productUid = 801, remainQuantity = 2 },
                new BeverageDepositOrderItemForBack { id = 2, beveragedepositorderUid = 5001, productUid = 802, remainQuantity = 0.5M },
                new BeverageDepositOrderItemForBack { id = 3, beveragedepositorderUid = 5002, productUid = 801, remainQuantity = 1 },
            };

            // The buy price is 120 for product 801 and 60 for anything else. The cashier is 11,
            // and the last argument is the remark.
            var back = BatchBackToInventoryViewModel.BuildBackOrders(lines, uid => uid == 801 ? 120M : 60M, 11, "批量回库");

            Assert.Equal(new long[] { 5001, 5002 }, back.Select(o => o.uid).ToArray());
            Assert.Equal(new long[] { 1, 2 }, back[0].toBackItems.Select(o => o.orderItemId).ToArray());
            Assert.Equal(new[] { 2M, 0.5M }, back[0].toBackItems.Select(o => o.backQuantity).ToArray());
            // Each line's total is its remaining quantity times the buy price: 2 × 120 = 240 and
            // 0.5 × 60 = 30.
            Assert.Equal(new[] { 240M, 30M }, back[0].toBackItems.Select(o => o.toBackTotalBuyPrice).ToArray());
            // Order 5002's single line is 1 × 120 = 120.
            Assert.Equal(120M, back[1].toBackItems.Single().toBackTotalBuyPrice);
        }

        [Fact]
        public void The_editor_takes_a_whole_bottle_count_typed_with_a_decimal_place_and_refuses_a_fraction()
        {
            // the order editor's line as the order grid fills it (the editor's WPF notices do not run here)
            var line = (OrderItemEditorViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(OrderItemEditorViewModel));
            Action<string, object> set = (name, value) => typeof(OrderItemEditorViewModel).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(line, value);
            var checkItem = typeof(OrderItemEditorViewModel).GetMethod("CheckItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // CheckItem's one parameter is an out string, so after the call args[0] holds the
            // message it produced.
            var args = new object[1];
            line.product = new Product { uId = 801 };
            set("residualRate", 1M);
            set("expiredDateTime", (DateTime?)DateTime.Today.AddDays(30));

            set("depositQuantity", 2.0M);
            // 2.0 is a whole bottle count even with a decimal place, so it passes. 2.5 is a
            // fraction and is refused.
            Assert.True((bool)checkItem.Invoke(line, args), (string)args[0]);
            set("depositQuantity", 2.5M);
            Assert.False((bool)checkItem.Invoke(line, args));
        }

        /// <summary>The back office's deposit orders: added, listed, taken out line by line.</summary>
        private string Answer(string path, JObject body)
        {
            lock (orders)
            {
                if (path.EndsWith("/beverageDeposit/addDeposit"))
                {
                    var dto = (JObject)body["dto"];
                    // Order uids start at 5001 and count up with the number of stored orders. Item
                    // ids restart at 1 in every order.
                    var uid = 5000 + orders.Count + 1;
                    var items = new JArray(((JArray)dto["items"]).Select((o, i) => new JObject
                    {
                        ["id"] = i + 1,
                        ["beveragedepositorderUid"] = uid,
                        ["productUid"] = o["productUid"],
                        ["depositQuantity"] = o["depositQuantity"],
                        ["remainQuantity"] = o["depositQuantity"],
                        ["residualRate"] = o["residualRate"],
                        ["expiredDateTime"] = o["expiredDateTime"],
                        ["status"] = 0
                    }));
                    orders.Add(new JObject
                    {
                        ["uid"] = uid,
                        ["orderNo"] = "BD" + (orders.Count + 1).ToString("D4"),
                        ["customerName"] = dto["customerName"],
                        ["customerTel"] = dto["customerTel"],
                        ["areaNumber"] = dto["areaNumber"],
                        ["remark"] = dto["remark"],
                        ["createDateTime"] = DateTime.Now,
                        ["orderItems"] = items
                    });
                    return "{\"status\":\"success\"}";
                }
                if (path.EndsWith("/beverageDeposit/queryOrderDetails"))
                {
                    var keyword = (string)body["queryStr"];
                    // The keyword matches part of the customer's name or phone number. An empty or
                    // missing keyword lists every order.
                    var found = orders.Where(o => string.IsNullOrEmpty(keyword) || ((string)o["customerName"]).Contains(keyword) || ((string)o["customerTel"]).Contains(keyword)).ToList();
                    return new JObject { ["status"] = "success", ["data"] = new JObject { ["totalSize"] = found.Count, ["result"] = new JArray(found) } }.ToString();
                }
                if (path.EndsWith("/beverageDeposit/queryOrderDetailsByUids"))
                {
                    var uids = ((JArray)body["orderUids"]).Select(o => (long)o).ToList();
                    return new JObject { ["status"] = "success", ["data"] = new JArray(orders.Where(o => uids.Contains((long)o["uid"]))) }.ToString();
                }
                if (path.EndsWith("/beverageDeposit/takeDepoist"))
                {
                    var dto = (JObject)body["dto"];
                    var order = orders.Single(o => (long)o["uid"] == (long)dto["uid"]);
                    foreach (var take in (JArray)dto["takeItems"])
                    {
                        var item = order["orderItems"].Single(o => (long)o["id"] == (long)take["orderItemId"]);
                        // A take larger than the remainder fails without changing that line. Lines
                        // earlier in the same request keep the change already made.
                        var remain = (decimal)item["remainQuantity"] - (decimal)take["takeQuantity"];
                        if (remain < 0)
                        {
                            return "{\"status\":\"fail\",\"messages\":[\"取酒数量超出剩余数量\"]}";
                        }
                        item["remainQuantity"] = remain;
                        // Status 1 marks a line fully taken out; otherwise it stays at 0.
                        item["status"] = remain == 0 ? 1 : 0;
                    }
                    return "{\"status\":\"success\"}";
                }
                // Any other path gets a failure reply.
                return "{\"status\":\"fail\",\"messages\":[\"unknown\"]}";
            }
        }

        private void Serve()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                // GetContext blocks until a request arrives. It throws once the listener is
                // closed, which ends the loop.
                try { ctx = listener.GetContext(); } catch { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                // An empty body is recorded as an empty object, so a request without a body still
                // gets a JObject.
                var json = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
                lock (requests)
                {
                    // AbsolutePath leaves out the host and the query string, so the recorded keys
                    // start with the context path.
                    requests.Add(new KeyValuePair<string, JObject>(ctx.Request.Url.AbsolutePath, json));
                }
                var bytes = Encoding.UTF8.GetBytes(Answer(ctx.Request.Url.AbsolutePath, json));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                // Closing the response sends it to the client, and the loop goes back to waiting
                // for the next request.
                ctx.Response.Close();
            }
        }
    }
}
