/*
 * Sets up a fresh till posDB with two cash sales and a local HttpListener that stands in for every
 * server the till calls, then checks the ticket history's search, the reprint's receipt text, the
 * whole-ticket refund and the background pull of a refund ticket. The constructor finds a free
 * loopback port, writes it into areaDomainConfig, clears the area-domain cache and starts Serve on
 * a background task. From then on, each service address resolves to the listener. Serve records
 * each request body under its path in requests and replies with whatever the answer delegate
 * returns. Each test therefore replaces answer before it triggers calls, then inspects requests.
 * Dispose stops the listener and puts back the account, cache and connections the constructor
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.Selling
{
    using global::PosTouch;
    using global::PosTouch.P;
    using global::PosTouch.Printer.PrintDataReader;
    using PeltaLin.Core;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.TicketModule.Models;
    using PeltaLin.TicketModule.ViewModels.Impl;

    /// <summary>
    /// The ticket module's history over a till posDB with a sale in it. The history's pages and view
    /// models (LocalHistoricalTicketsViewModel3, TicketViewModel3, TicketPrintViewModel2, the refund
    /// view models: WPF) do not run under Mono; the steps under them are taken as they take them:
    /// the history's search of the local tickets by number (ITicketRepository.GetTicketListPager),
    /// the ticket's lines and payments (GetTicketItemByTicketId, GetTicketPaymentByTicketId), the
    /// reprint's conversion of the sale (ITicketServices.ConvertTicketToRequest) into the sales
    /// receipt template (TicketTemp filled as TicketPrintViewModel2.PrintOrder fills it, the text
    /// the printer queue gets from it), and the whole-ticket refund with its remark
    /// (OrderRefundTicketProcess, the module's refund process itself, run here) against the order
    /// service, a local HTTP server on 127.0.0.1 that the till's area-domain settings point to.
    /// </summary>
    [Collection("Domain database")]
    public class TicketHistoryTests : IDisposable
    {
        class UserOptions : IUserOptionRepository
        {
            /// <summary>
            /// Each read returns a new UserOption with only SelectedTicketPrinterTemplate set to
            /// 80. The writes throw, so any attempt by the code under test to save options fails
            /// the test at once.
            /// </summary>
            public UserOption Get() => new UserOption { SelectedTicketPrinterTemplate = 80 };
            public bool Add(UserOption userOption) => throw new NotSupportedException();
            public bool DeleteByUserId(long userId) => throw new NotSupportedException();
            public bool Modify(UserOption userOption) => throw new NotSupportedException();
            public UserOption GetInDB() => Get();
            public void ClearCache() { }
            public void RefreshCache(string key) { }
            public UserOptionExt GetUserOptionExtInfo() => new UserOptionExt();
            public bool HasNewTicketTemplate(PrintPrinterType? printType = null) => false;
            public PrintTemplate GetNewTicketTemplate(PrintPrinterType? printType = null, PrintTemplateSize? printSize = null) => null;
            public PrintTemplate GetNewTemplate(PrintPrinterType? printType, PrintTemplateType type, PrintTemplateSize size) => null;
            public IEnumerable<PrintTemplate> GetNewTicketTemplates(PrintTemplateType printType, PrintUseType? useType = null) => new PrintTemplate[0];
        }

        /// <summary>
        /// A GUID makes the folder unique to each test instance; Dispose deletes it with everything
        /// under it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ticket-history-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The listener, the stop token and requests are shared between the test thread and Serve,
        /// which runs on a pool thread.
        /// </summary>
        private readonly HttpListener listener = new HttpListener();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private readonly List<KeyValuePair<string, JObject>> requests = new List<KeyValuePair<string, JObject>>();
        /// <summary>
        /// This is read at field initialisation, before the constructor replaces the static
        /// account, so Dispose can restore whatever account the earlier tests left.
        /// </summary>
        private readonly Owner accountBefore = SecurityContext.Account;
        /// <summary>
        /// By default every path gets a fail reply. A test that doesn't route a path sees the
        /// service refuse it rather than hang.
        /// </summary>
        private Func<string, JObject, string> answer = (path, body) => "{\"status\":\"fail\",\"messages\":[\"unknown\"]}";
        /// <summary>
        /// The first sale's time. The second sale is one day later, and every search window below
        /// is built from this date.
        /// </summary>
        private readonly DateTime sold = new DateTime(2024, 5, 1, 12, 30, 0);

        public TicketHistoryTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            InstanceFactory.Current.MapDelegateIfExitReplace<IUserOptionRepository>(() => new UserOptions());
            // Binding port 0 lets the OS pick a free port. The TcpListener is stopped at once so
            // that HttpListener can take the same port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Four rows share the same host and port under different context paths, so
                // whichever of these service names the code looks up, the call lands on the
                // listener.
                connection.ExecuteNonQuery("INSERT INTO areaDomainConfig(id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES (1, 1, 'peltalin-api', '', '127.0.0.1', " + port + ", 'http'), (2, 1, 'peltalin-api2', '', '127.0.0.1', " + port + ", 'http'), "
                    + "(3, 1, 'orderService', '', '127.0.0.1', " + port + ", 'http'), (4, 1, 'orderservice', '', '127.0.0.1', " + port + ", 'http')");
            }
            // The cached addresses are cleared so the rows just written are the ones the services
            // read.
            new AreaDomainServices().ClearAreaDomainCache();
            // The static SecurityContext.Account is set by reflection to a retail store owner;
            // Dispose restores accountBefore the same way.
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner("store01", "pw") { IndustryVersion = IndustryVersion.Retail });
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Fire and forget: Serve loops until stop is cancelled or the listener is closed.
            Task.Run(Serve);

            // the sale in the till: tea and cake, paid in cash, uploaded
            var repository = ObjectsContainer.GetObject<ITicketRepository>();
            // The sale is 2 teas at 12.50 = 25 plus 1 cake at 5 = 5, for a total of 30, paid by
            // one cash payment of 30. A discount of 100 keeps the sell price, as the receipt's
            // sellPrice × discount / 100 shows.
            Assert.True(repository.AddTicket(
                new Ticket { UId = 1001, Sn = "20240501123000001", Datetime = sold, TotalAmount = 30M, Discount = 100M, IsComplete = 1, SentState = 0 },
                new[] { new TicketPayment { UId = 3001, TicketUId = 1001, PayMethod = "现金", PayMethodCode = 1, Amount = 30M } },
                new[]
                {
                    new TicketItem { UId = 2001, TicketUId = 1001, ProductUId = 701, Name = "Tea", Quantity = 2, SellPrice = 12.50M, Discount = 100M, TotalAmount = 25M },
                    new TicketItem { UId = 2002, TicketUId = 1001, ProductUId = 702, Name = "Cake", Quantity = 1, SellPrice = 5M, Discount = 100M, TotalAmount = 5M },
                }));
            // The second sale, a day later: one cake for 5. The history count uses it, and so does
            // the pull test through SourceTicketUid 1002.
            Assert.True(repository.AddTicket(
                new Ticket { UId = 1002, Sn = "20240502090000002", Datetime = sold.AddDays(1), TotalAmount = 5M, Discount = 100M, IsComplete = 1, SentState = 0 },
                new[] { new TicketPayment { UId = 3002, TicketUId = 1002, PayMethod = "现金", PayMethodCode = 1, Amount = 5M } },
                new[] { new TicketItem { UId = 2003, TicketUId = 1002, ProductUId = 702, Name = "Cake", Quantity = 1, SellPrice = 5M, Discount = 100M, TotalAmount = 5M } }));
        }

        public void Dispose()
        {
            // Cancel comes first and Close second. Closing makes the blocked GetContext throw, so
            // Serve returns.
            stop.Cancel();
            listener.Close();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            new AreaDomainServices().ClearAreaDomainCache();
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void A_saved_ticket_is_found_in_the_history_by_its_number_and_reprinted_through_its_template()
        {
            var repository = ObjectsContainer.GetObject<ITicketRepository>();

            // the history's search box: part of the number finds the one sale, in the chosen days
            var found = repository.GetTicketListPager("0501123", sold.Date, sold.Date.AddDays(7), 0, 30, TicketSearchType.None, false);
            // "0501123" lies inside the first sale's Sn only, and the window from the sale's date
            // to seven days on holds both sales, so exactly one is found.
            var ticket = Assert.Single(found);
            Assert.Equal(1001L, ticket.UId);
            // With no search text the same window returns both sales.
            Assert.Equal(2, repository.GetTicketListPager(null, sold.Date, sold.Date.AddDays(7), 0, 30, TicketSearchType.None, false).Count);
            // A window that starts the next day leaves out the first sale, so its number alone
            // does not find it.
            Assert.Empty(repository.GetTicketListPager("0501123", sold.Date.AddDays(1), sold.Date.AddDays(7), 0, 30, TicketSearchType.None, false));

            // the reprint: the sale as the server model, laid out on the sales receipt
            var items = repository.GetTicketItemByTicketId(ticket.UId).ToList();
            var payments = repository.GetTicketPaymentByTicketId(ticket.UId).ToList();
            var request = ObjectsContainer.GetObject<ITicketServices>().ConvertTicketToRequest(ticket, items, payments, true);
            Assert.Equal("20240501123000001", request.sn);
            Assert.Equal(new[] { "Tea", "Cake" }, request.ticketItems.Select(o => o.name).ToArray());

            // The built-in receipt layout, filled below line by line as the reprint fills it.
            var receipt = TicketTemp.GetTemplate(true);
            decimal totalOriginal = 0;
            foreach (var item in request.ticketItems)
            {
                // Each line's original amount is sellPrice × quantity plus the attribute price,
                // rounded to 2 places with halves away from zero. For tea that is 12.50 × 2 =
                // 25.00 plus whatever its attributes add.
                totalOriginal += Math.Round(item.sellPrice * item.quantity + item.GetProductAttributeOriginalPrice(item.quantity), 2, MidpointRounding.AwayFromZero);
                // The format "0.##" drops trailing zeros before the decimal conversion: 12.50
                // becomes 12.5. PromotionPrice = sellPrice × discount / 100 is 12.5 at a discount
                // of 100.
                receipt.TicketItems.Add(new TicketItemTemp
                {
                    ProductName = item.name,
                    Qty = AppConvert.ToString(item.quantity),
                    Price = Convert.ToDecimal(item.sellPrice.ToString("0.##")),
                    PromotionPrice = Convert.ToDecimal((item.sellPrice * item.discount / 100).ToString("0.##")),
                    Amount = AppConvert.ToString(item.totalAmount),
                    OriginalPriceAmount = AppConvert.ToString(item.sellPrice * item.quantity + item.GetProductAttributeOriginalPrice(item.quantity)),
                    Remark = "",
                    ItemRemark = ""
                });
                // AddContent writes the line into the receipt text that GetCurrentContext later
                // returns; TicketItems only holds the structured copy.
                receipt.AddContent(item.name, "", item.sellPrice, item.quantity, item.totalAmount, "");
            }
            // Only the sn, total, remark, original total, discount, print size, datetime and
            // customer points come from the sale. The other fields are passed as empty strings,
            // zeros or null, with an empty payment list.
            receipt.SetTemplate(new Cashier(), null, request.totalAmount, "", request.remark, "", "", "", request.sn, "会员消费历史订单", totalOriginal, request.discount, 0, 0,
                GlobalProperty.TicketPrintSize, "", 0, 0, request.datetime, null, request.customerPoint, 0, 0, 0, new List<TicketPayment>());
            // The text is split on newlines, trimmed, and blank lines are dropped, so the
            // assertions compare whole lines regardless of padding.
            var lines = receipt.GetCurrentContext().Split('\n').Select(o => o.Trim()).Where(o => o.Length > 0).ToList();
            // The template is cleared only after its text has been taken, because
            // GetCurrentContext reads what the template holds.
            receipt.ClearTemplate();

            // Joining with "|" lets one regex require the name on one line and the quantity and
            // amount on the next.
            var text = string.Join("|", lines);
            Assert.Contains("消费流水：20240501123000001", lines);
            // For example, "|Tea|2   25|": tea, then 2 and its amount 25 separated by spaces.
            Assert.Matches(@"\|Tea\|2\s+25\|", text); // the built-in layout: the name, then quantity and amount
            Assert.Matches(@"\|Cake\|1\s+5\|", text);
            Assert.Contains(lines, o => o.StartsWith("总计：30"));
        }

        [Fact]
        public void A_whole_ticket_refund_sends_its_remark_and_keeps_the_return_ticket_beside_the_sale()
        {
            // Replies by path suffix. The validation says the sale is refundable, with 30
            // remaining on pay method 1. The refund returns new ticket uid 1901. The details
            // return the return ticket with every quantity and amount negated. The refund info
            // returns empty data.
            answer = (path, body) =>
            {
                if (path.EndsWith("/ticketRefund/refund/valid"))
                {
                    return new JObject
                    {
                        ["status"] = "success",
                        ["data"] = new JObject
                        {
                            ["refundable"] = true,
                            ["refundInfos"] = new JObject { ["refundPayments"] = new JArray(new JObject { ["payMethodCode"] = 1, ["remainedAmount"] = 30, ["serverRefund"] = true }) }
                        }
                    }.ToString();
                }
                if (path.EndsWith("/ticketRefund/refund"))
                {
                    return new JObject { ["status"] = "success", ["data"] = new JObject { ["newTicketUid"] = 1901 } }.ToString();
                }
                if (path.EndsWith("/ticket/queryTicketDetails"))
                {
                    // The reply echoes back the ticketSn that was asked for, so the return ticket
                    // saved locally carries the sn the client generated.
                    return new JObject
                    {
                        ["status"] = "success",
                        ["data"] = new JObject
                        {
                            ["uid"] = 1901,
                            ["sn"] = body["ticketSn"],
                            ["datetime"] = DateTime.Now,
                            ["totalAmount"] = -30,
                            ["discount"] = 100,
                            ["refund"] = 1,
                            ["ticketItems"] = new JArray(
                                new JObject { ["uid"] = 2901, ["productUid"] = 701, ["name"] = "Tea", ["quantity"] = -2, ["sellPrice"] = 12.5, ["discount"] = 100, ["totalAmount"] = -25 },
                                new JObject { ["uid"] = 2902, ["productUid"] = 702, ["name"] = "Cake", ["quantity"] = -1, ["sellPrice"] = 5, ["discount"] = 100, ["totalAmount"] = -5 }),
                            ["ticketpayments"] = new JArray(new JObject { ["payMethodCode"] = 1, ["amount"] = -30 })
                        }
                    }.ToString();
                }
                if (path.EndsWith("/ticketQuery/getTicketRefundInfo"))
                {
                    return "{\"status\":\"success\",\"data\":{}}";
                }
                return "{\"status\":\"fail\",\"messages\":[\"unknown\"]}";
            };
            // Refunded events are collected. The handler is registered on the publisher thread, so
            // it runs before Execute returns; finally removes it so later tests don't record into
            // this list.
            var refunded = new List<TicketHasBeenRefundedEventArgs>();
            Action<TicketHasBeenRefundedEventArgs> onRefunded = e => refunded.Add(e);
            TicketHasBeenRefundedEvent.Current.AddEventHandler(onRefunded, ThreadOption.PublisherThread, true);
            try
            {
                var repository = ObjectsContainer.GetObject<ITicketRepository>();
                // The sale is looked up by its Sn, as the history does, and the refund process is
                // built from its stored lines and payments.
                var sale = repository.GetByTicketSn("20240501123000001");
                var process = new OrderRefundTicketProcess(sale, repository.GetTicketItemByTicketId(sale.UId).ToList(), repository.GetTicketPaymentByTicketId(sale.UId).ToList())
                {
                    Remark = "顾客不要了"
                };

                string message;
                // CanExecute runs before Execute, as the refund page runs them. On failure,
                // message carries the reason and becomes the assertion text.
                Assert.True(process.CanExecute(out message), message);
                Assert.True(process.Execute(out message), message);

                // Single also proves that the whole-ticket refund reached the server exactly once.
                var refundAll = requests.Single(o => o.Key.EndsWith("/ticketRefund/refund"));
                // The explicit string cast reads the JSON value as text, whether the client sent
                // it as a number or a string.
                Assert.Equal("1001", (string)refundAll.Value["ticketUid"]);
                Assert.Equal("顾客不要了", (string)refundAll.Value["refundComment"]);
                // The client chose this sn and the fake server echoed it back in the details, so
                // finding it locally shows that the return ticket was saved.
                var newSn = (string)refundAll.Value["newTicketSn"];

                var returned = repository.GetByTicketSn(newSn);
                Assert.NotNull(returned);
                Assert.Equal(1901L, returned.UId);
                Assert.Equal(-30M, returned.TotalAmount);
                // Ordered by product: tea 701 comes back as -2 and cake 702 as -1, the sale's
                // quantities negated.
                Assert.Equal(new[] { -2M, -1M }, repository.GetTicketItemByTicketId(1901).OrderBy(o => o.ProductUId).Select(o => o.Quantity).ToArray());
                // Exactly one refunded event is raised: it is marked as a refund order and its
                // source is sale 1001.
                var e = Assert.Single(refunded);
                Assert.True(e.IsRefundOrder);
                Assert.Equal(1001L, e.TicketSource.UId);
            }
            finally
            {
                TicketHasBeenRefundedEvent.Current.RemoveEventHandler(onRefunded);
            }
        }

        [Fact]
        public void A_refund_ticket_pulled_in_the_background_that_fails_to_save_is_pulled_again()
        {
            // Only the details call succeeds. It returns refund ticket 1902 with a total of -5 and
            // echoes the requested sn; everything else fails.
            answer = (path, body) => path.EndsWith("/ticket/queryTicketDetails")
                ? new JObject { ["status"] = "success", ["data"] = new JObject { ["uid"] = 1902, ["sn"] = body["ticketSn"], ["datetime"] = DateTime.Now, ["totalAmount"] = -5, ["refund"] = 1 } }.ToString()
                : "{\"status\":\"fail\",\"messages\":[\"unknown\"]}";
            // The real store is taken before the mapping is replaced. The proxy wraps it, and the
            // test's own reads below go through it directly, past the failure.
            var repository = ObjectsContainer.GetObject<ITicketRepository>();
            try
            {
                // Each round fails a different save. The sn is set to the failing method's name,
                // so each round leaves its own abnormal record to read back.
                foreach (var failing in new[] { "AddTicket", "AddTicketSellReturnRelation" }) // the ticket, or its link to the sale
                {
                    // From here on, every ITicketRepository resolved through the factory,
                    // including the one PullTicketProcess gets, is the failing proxy.
                    InstanceFactory.Current.MapDelegateIfExitReplace<ITicketRepository>(() => (ITicketRepository)new SaveFails(repository, failing).GetTransparentProxy());
                    var info = new AbnormalReturnTicketInfo { SourceTicketUid = 1002, TicketSn = failing, AbnormalState = 1 };
                    Assert.False(new PullTicketProcess(info).Execute());

                    // The record for this sn is read back through the real store after one failed
                    // pull.
                    Assert.Equal(1, repository.GetAbnormalReturnTicketInfos(1).Single(o => o.TicketSn == failing).RetryCount); // still waiting to be pulled
                    // A retry delay is given, so the background job will try the pull again later.
                    Assert.True(new PullTicketProcess(info).GetRetryDelayMilliseconds().HasValue);
                }
            }
            finally
            {
                // The plain store is mapped again even if an assertion fails, so later tests get a
                // working repository.
                InstanceFactory.Current.MapDelegateIfExitReplace<ITicketRepository>(() => new TicketRepository());
            }
        }

        /// <summary>The till's ticket store, whose given save (of three arguments) fails, as on a full disk.</summary>
        private class SaveFails : RealProxy
        {
            private readonly ITicketRepository inner;
            private readonly string failing;

            /// <summary>
            /// Passing the interface type to RealProxy lets GetTransparentProxy be cast to
            /// ITicketRepository.
            /// </summary>
            public SaveFails(ITicketRepository inner, string failing) : base(typeof(ITicketRepository)) { this.inner = inner; this.failing = failing; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args;
                // A call to the named method with exactly three arguments returns false without
                // reaching the store. Other overloads and methods pass through to it; for example,
                // AddTicket(ticket, payments, items) takes three arguments.
                var result = call.MethodName == failing && args.Length == 3 ? false : call.MethodBase.Invoke(inner, args);
                // The argument array goes back with the result, so any out or ref values set by
                // the inner call reach the caller.
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        private void Serve()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                // Once Dispose closes the listener, GetContext throws and the loop ends here.
                try { ctx = listener.GetContext(); } catch { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                JObject json;
                // An empty body becomes an empty object and a body that isn't JSON is kept under
                // "raw", so answer always gets an object.
                try { json = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body); }
                catch { json = new JObject { ["raw"] = body }; }
                // Requests are added under a lock because this runs on a pool thread while the
                // test thread reads the list.
                lock (requests)
                {
                    requests.Add(new KeyValuePair<string, JObject>(ctx.Request.Url.AbsolutePath, json));
                }
                // answer is read afresh for each request, so a test's replacement applies from its
                // next call onward.
                var bytes = Encoding.UTF8.GetBytes(answer(ctx.Request.Url.AbsolutePath, json));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }
    }
}
