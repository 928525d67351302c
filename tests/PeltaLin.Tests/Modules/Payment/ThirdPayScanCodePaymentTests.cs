/*
 * Drives scanned-code and online member-card payments against a local HTTP listener that acts as
 * the pay server, then checks payment status, the JSON each request carried and the ticket line.
 * The constructor builds a fresh posDB in a temp folder, points its area-domain row at a free
 * loopback port, sets the account and cashier, and starts Serve in the background; Dispose undoes
 * each step. Each test sets answer before paying. Serve records every request's path and body in
 * requests and replies with answer's string, or sends nothing when it returns null.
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
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PaymentModule.Implementations;
using Xunit;

namespace PeltaLin.Tests.Modules.Payment
{
    using DBConnectionFactory = PeltaLin.Domain.Objects.DBConnectionFactory;

    // Paying by a scanned payment code through the pay server (PaymentModule JavaThirdPayPosScanCode over
    // the module's ThirdPayServices, which checks the code against the channel and sends the charge to the
    // pay server's unified payment API). The pay server is a local HTTP server on 127.0.0.1 that the
    // till's area-domain settings point to (contextPath peltalin-pay).
    [Collection("Domain database")]
    public class ThirdPayScanCodePaymentTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance, so each test starts from a newly created posDB;
        /// Dispose deletes it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "thirdpay-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        /// <summary>
        /// Serve adds to this list under a lock from its background task; each entry is the request
        /// path and its JSON body, which is an empty object when the body is empty.
        /// </summary>
        private readonly List<KeyValuePair<string, JObject>> requests = new List<KeyValuePair<string, JObject>>();
        /// <summary>
        /// Captured at construction so Dispose can restore the static account and cashier that the
        /// constructor replaces.
        /// </summary>
        private readonly Owner accountBefore = SecurityContext.Account;
        private readonly Cashier cashierBefore = Cashier.Current;
        /// <summary>
        /// Set by each test before paying; Serve calls it once per request with the parsed body,
        /// and a null return leaves that request unanswered.
        /// </summary>
        private Func<JObject, string> answer;

        public ThirdPayScanCodePaymentTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            // the till's start (PosTouch Program): its databases and domain; the payment writes its steps to the app log it maps
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // Binding to port 0 lets the OS pick a free loopback port; stopping frees it so
            // HttpListener can claim the same port below.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO areaDomainConfig (id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES (1, 1, 'peltalin-pay', '', '127.0.0.1', " + port + ", 'http')");
            }
            // Clears cached area-domain settings so the row just inserted is the one the payment
            // reads.
            new PeltaLin.Domain.Services.AreaDomainServices().ClearAreaDomainCache();
            // The static Account property is set through reflection, with a null target because it
            // is static.
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner("store01", "pw") { IndustryVersion = IndustryVersion.Retail });
            Cashier.Current = new Cashier { UId = 11, JobNumber = "1001" };
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Serve runs for the life of the test and is not awaited; Dispose stops it.
            Task.Run(Serve);
        }

        public void Dispose()
        {
            // Cancel ends the loop between requests, and Close makes a blocked GetContext throw,
            // which Serve's catch turns into a return.
            stop.Cancel();
            listener.Close();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            Cashier.Current = cashierBefore;
            new PeltaLin.Domain.Services.AreaDomainServices().ClearAreaDomainCache();
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            // Deletion can fail while a file is still held; cleanup does not affect the test
            // result, so the IOException is ignored.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        // The WeChat pos-scan method as PaymentServices configures it (code 13, channel WeChat).
        private static JavaThirdPayPosScanCode WeChat()
        {
            // The channel is set to Wxpay, and it is what makes a code from another channel fail
            // before any request is sent.
            return new JavaThirdPayPosScanCode(13, "微信", "wxpay.posscanclient")
            {
                PaymentConfig = new PaymentConfig { Code = 13, PaymentName = "微信", ThirdPayMode = ThirdPayMode.PosScanCode, ThirdPayChannel = PayChannel.Wxpay, PayMethodType = PayMethodType.ThirdPay },
            };
        }

        /// <summary>
        /// The steps run in the order the payment needs: select it on the cart, request the full
        /// payable amount, calculate, set the code, then pay. Only the last progress message is
        /// kept, for use as an assert message or for checking the refusal text.
        /// </summary>
        private static bool Pay(PaymentRulesTests.Cart cart, JavaThirdPayPosScanCode payment, string code, out string progress)
        {
            cart.OnPaymentSelected(payment, out _);
            cart.RequestPayAmount = cart.PayableAmount;
            Assert.True(payment.Caculate(cart, out var msg), msg);
            Assert.True(payment.SetScanCode(code, out msg), msg);
            string last = null;
            var paid = payment.DoPay(step => last = step.Message);
            progress = last;
            return paid;
        }

        [Fact]
        public void ScannedCode_PaidByThePayServer_PaysTheOrder()
        {
            // The tests expect payStatus 3 to end Paid; localOrderNo L-900 is expected to reach
            // the ticket line.
            answer = body => new JObject
            {
                ["status"] = "success",
                ["data"] = new JObject { ["payStatus"] = 3, ["localOrderNo"] = "L-900", ["externalOrderNo"] = "WX-1", ["receiptAmount"] = 70, ["thirdPartReceiptAmount"] = 70 },
            }.ToString();
            var cart = new PaymentRulesTests.Cart(70m);
            var payment = WeChat();

            Assert.True(Pay(cart, payment, "134567890123456789", out var progress), progress);

            Assert.Equal(PayStatus.Paid, payment.PayStatus);
            // A single request shows the code went straight to the unified pay API, with no other
            // call before or after it.
            Assert.Equal("/peltalin-pay/payment/pay", requests.Single().Key);
            var sent = requests.Single().Value;
            Assert.Equal("134567890123456789", (string)sent["code"]);
            Assert.Equal(70m, (decimal)sent["totalAmount"]);
            Assert.Equal(13, (int)sent["paymethodCode"]);
            var line = payment.BuildTicketPayments().Single();
            Assert.Equal(13, line.PayMethodCode);
            Assert.Equal(70m, line.Amount);
            Assert.Equal("L-900", line.localOrderNo);
        }

        [Fact]
        public void ScannedCode_RefusedByThePayServer_LeavesTheOrderUnpaid()
        {
            answer = body => new JObject
            {
                ["status"] = "success",
                ["data"] = new JObject { ["payStatus"] = 4, ["message"] = "用户余额不足", ["localOrderNo"] = "L-901" },
            }.ToString();
            var cart = new PaymentRulesTests.Cart(70m);
            var payment = WeChat();

            Assert.False(Pay(cart, payment, "134567890123456789", out var progress));

            Assert.Equal(PayStatus.Error, payment.PayStatus);
            Assert.Contains("余额不足", progress);
            Assert.Single(requests);
        }

        [Fact]
        public void CodeOfAnotherChannel_IsRefusedBeforeThePayServerIsAsked()
        {
            // A server answer is set anyway, so the empty request list below proves the code was
            // refused locally, not by the server.
            answer = body => "{\"status\":\"success\"}";
            var cart = new PaymentRulesTests.Cart(70m);
            var payment = WeChat();

            Assert.False(Pay(cart, payment, "284567890123456789", out var progress));   // an Alipay code

            Assert.Equal(PayStatus.Error, payment.PayStatus);
            Assert.Contains("微信", progress);
            Assert.Empty(requests);
        }

        // The customer is still confirming the charge when the cashier cancels, and the pay server answers
        // the cancel that the charge went through: the cancel fails and the payment stays paid.
        [Fact]
        public void Cancel_AnsweredAsPaidByThePayServer_FailsAndTheChargeStaysPaid()
        {
            // The charge is told apart from the cancel by its code field. The charge gets
            // payStatus 2, which leaves the payment Paying. The cancel has no code and gets paid
            // true with payStatus 3.
            answer = body => body["code"] != null
                ? new JObject { ["status"] = "success", ["data"] = new JObject { ["payStatus"] = 2, ["localOrderNo"] = "L-902" } }.ToString()
                : new JObject { ["status"] = "success", ["data"] = new JObject { ["paid"] = true, ["payStatus"] = 3, ["localOrderNo"] = "L-902" } }.ToString();
            var cart = new PaymentRulesTests.Cart(70m);
            var payment = WeChat();
            Assert.True(Pay(cart, payment, "134567890123456789", out var progress), progress);
            Assert.Equal(PayStatus.Paying, payment.PayStatus);

            // Cannel returns false because the server reports the charge as paid; the null
            // argument passes no callback.
            Assert.False(payment.Cannel(null));

            Assert.Equal(PayStatus.Paid, payment.PayStatus);
            Assert.Equal("/peltalin-pay/payment/cancel", requests.Last().Key);
        }

        // The member's stored-value card charged online (PaymentModule OnlineStoreValueCardPayment): the pay server
        // holds the charge as waiting, one status query times out (the server leaves both its tries unanswered for
        // the query's 8 s), and the next query reports it paid: the payment polls on and pays the order.
        [Fact]
        public void MemberCardOnline_OneStatusQueryTimedOut_PollsOnAndPays()
        {
            var queries = 0;
            // A body with customerUid is the card charge, and it is answered payStatus 0
            // (waiting). Status queries 1 and 2 get null, so both tries of one query time out.
            // Query 3 gets payStatus 3, which gives the three memberPayQuery requests asserted
            // below.
            answer = body => body["customerUid"] != null
                ? new JObject { ["status"] = "success", ["data"] = new JObject { ["payStatus"] = 0 } }.ToString()
                : ++queries <= 2 ? null
                : new JObject { ["status"] = "success", ["data"] = new JObject { ["payStatus"] = 3, ["localOrderNo"] = "L-903" } }.ToString();
            var cart = new PaymentRulesTests.Cart(40m);
            // The charge request carries customerUid, which answer uses to tell the charge from
            // the status queries.
            cart.ChangeCustomer(new Customer(9, "M", "9", 0m, 40m), false, out _);
            // The type is loaded by name and created with nonPublic true, so its constructor need
            // not be public; the calls go through the StoreValueCardPayment base.
            var type = typeof(StoreValueCardPayment).Assembly.GetType("PeltaLin.PaymentModule.Implementations.OnlineStoreValueCardPayment");
            var payment = (StoreValueCardPayment)Activator.CreateInstance(type, true);
            cart.OnPaymentSelected(payment, out _);
            cart.RequestPayAmount = 40m;
            Assert.True(payment.Caculate(cart, out var msg), msg);

            Assert.True(payment.DoPay(step => msg = step.Message), msg);

            Assert.Equal(PayStatus.Paid, payment.PayStatus);
            Assert.Equal(3, requests.Count(r => r.Key == "/peltalin-pay/v2/member/memberPayQuery"));
        }

        // The member's stored-value card charged online: the pay server holds the charge as waiting and the status
        // query then reports it failed (7): the payment ends failed, not still paying, so the page can be left.
        [Fact]
        public void MemberCardOnline_StatusQueryFailed_EndsFailed()
        {
            // The charge (with customerUid) gets 0 (waiting), and every status query gets 7, which
            // the test expects to end as Error.
            answer = body => new JObject { ["status"] = "success", ["data"] = new JObject { ["payStatus"] = body["customerUid"] != null ? 0 : 7 } }.ToString();
            var cart = new PaymentRulesTests.Cart(40m);
            cart.ChangeCustomer(new Customer(9, "M", "9", 0m, 40m), false, out _);
            var type = typeof(StoreValueCardPayment).Assembly.GetType("PeltaLin.PaymentModule.Implementations.OnlineStoreValueCardPayment");
            var payment = (StoreValueCardPayment)Activator.CreateInstance(type, true);
            cart.OnPaymentSelected(payment, out _);
            cart.RequestPayAmount = 40m;
            Assert.True(payment.Caculate(cart, out var msg), msg);

            // DoPay returning at all, with no progress callback, shows the polling stops after the
            // failed status.
            Assert.False(payment.DoPay(null));

            Assert.Equal(PayStatus.Error, payment.PayStatus);
        }

        /// <summary>
        /// Handles one request at a time. A null reply leaves that context open and the loop takes
        /// the next request, so the client waits out its timeout while later requests are still
        /// served.
        /// </summary>
        private void Serve()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, and the return ends the
                // background task.
                try { ctx = listener.GetContext(); } catch { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                // An empty body becomes an empty JObject, so answer's lookups such as body["code"]
                // give null instead of the parse failing.
                var json = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
                lock (requests)
                {
                    requests.Add(new KeyValuePair<string, JObject>(ctx.Request.Url.AbsolutePath, json));
                }
                // answer is read for each request, so the reply always follows what the running
                // test set.
                var reply = answer(json);
                if (reply == null)
                {
                    continue; // no answer: the request waits out its timeout
                }
                var bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }
    }
}
