/*
 * Runs ModuleMain.AnswerCustomerByNumber against a real HttpListener on a free loopback port,
 * which the areaDomainConfig table makes the store API. The constructor builds a fresh till
 * database and points the area-domain row at that port. It then replaces the process-wide account
 * and industry version, starts the request loop on a worker task and initialises the module.
 * Dispose undoes each step, starting with Reset. Each test sets the canned reply and calls the
 * module. It then checks the recorded requests and the callbacks the Requester logged.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.Modules.Members
{
    using PeltaLin.Core;
    using PeltaLin.CustomerModule;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// A member asked for by number (a booking's phone, RequestCustomerEvent.CustomerNumber), as the customer module's
    /// ModuleMain answers it before its selector window: the number goes to the store's member query, whose server is,
    /// by the till's area-domain settings, a listener on 127.0.0.1; one member found is handed to the requester's handler
    /// (a recorder standing for the booking's view model). The request's args derive UIKit's BaseWindowOwner, which Mono
    /// cannot load, so the module's answer is called as its handler calls it.
    /// </summary>
    [Collection("Domain database")]
    public class MemberRequestTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "member-request-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        private readonly List<string> requests = new List<string>();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        /// <summary>
        /// Captured when the instance is created, before the constructor replaces them, so Dispose
        /// can restore the values other tests see.
        /// </summary>
        private readonly Owner accountBefore = SecurityContext.Account;
        private readonly IndustryVersion industryBefore = PosClientContext.IndustryVersion;
        private readonly ModuleMain module = new ModuleMain();
        /// <summary>
        /// Read by the listener thread on every request, so a test sets it before each call; a null
        /// reply is sent as an empty JSON object.
        /// </summary>
        private string reply;

        public MemberRequestTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // Binding port 0 makes the OS pick a free port, and stopping it right away leaves that
            // port for HttpListener.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Opened by directory and database, so the row lands in the same file InitializeDomain
            // created.
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // the store API of the till's area: this machine
                connection.ExecuteNonQuery("INSERT INTO areaDomainConfig(id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES (1, 1, 'peltalin-api2', '', '127.0.0.1', " + port + ", 'http')");
            }
            // The area-domain lookup is cached, so it is cleared for the new row to take effect,
            // and cleared again in Dispose so later tests do not reach this port.
            new AreaDomainServices().ClearAreaDomainCache();
            // The member query needs a store account and industry version. Both are process-wide,
            // hence the values saved in the fields and restored in Dispose.
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner { Account = "store01", Password = "pw", UserId = "42", IndustryVersion = IndustryVersion.Normal });
            PosClientContext.IndustryVersion = IndustryVersion.Normal;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Serve handles one request at a time until the token is cancelled or the listener
            // closes.
            Task.Run(Serve);
            // Init runs only after the server and settings are in place.
            module.Init();
        }

        public void Dispose()
        {
            module.Reset();
            // Cancelling alone does not unblock GetContext; closing the listener makes it throw,
            // which ends Serve.
            stop.Cancel();
            listener.Close();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            PosClientContext.IndustryVersion = industryBefore;
            new AreaDomainServices().ClearAreaDomainCache();
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            // A file still held open would make deletion fail, and that failure is ignored so
            // Dispose still completes.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void A_booking_phone_naming_one_member_answers_that_member_through_the_requesters_handler()
        {
            reply = "{\"status\":\"success\",\"data\":{\"result\":[{\"uId\":801,\"name\":\"Ann\",\"number\":\"A001\",\"tel\":\"13800001111\"}]}}";
            var booking = new Requester();

            // Surrounding spaces are trimmed before the query, so the request body carries the
            // bare number.
            var member = module.AnswerCustomerByNumber(" 13800001111 ", booking);

            Assert.Equal(801, member.UId);
            // A single match drives the handler through changing, then change and changed with the
            // member's uid, in that order.
            Assert.Equal(new[] { "changing", "change 801", "changed 801" }, booking.Calls);
            Assert.Same(member, booking.Customer);
            // Exactly one request went out, to the customer page query under the area's context
            // path; Serve joins the path and body with one space.
            Assert.StartsWith("/peltalin-api2/pos/v1/customer/queryCustomerPage ", Assert.Single(requests));
            Assert.Contains("\"number\":\"13800001111\"", requests[0]);
        }

        [Fact]
        public void A_number_naming_no_member_several_or_a_lost_card_answers_none_and_the_selector_opens()
        {
            var booking = new Requester();

            reply = "{\"status\":\"success\",\"data\":{\"result\":[]}}";
            // No match, several matches, a lost card and a failed reply each return null without
            // calling the handler.
            Assert.Null(module.AnswerCustomerByNumber("13900000000", booking));
            reply = "{\"status\":\"success\",\"data\":{\"result\":[{\"uId\":801,\"name\":\"Ann\",\"number\":\"A001\"},{\"uId\":802,\"name\":\"Bo\",\"number\":\"A002\"}]}}";
            Assert.Null(module.AnswerCustomerByNumber("A00", booking));             // the cashier chooses in the selector
            reply = "{\"status\":\"success\",\"data\":{\"result\":[{\"uId\":803,\"name\":\"Cy\",\"number\":\"A003\",\"isLoss\":1}]}}";
            Assert.Null(module.AnswerCustomerByNumber("A003", booking));            // lost cards are not shown by default
            reply = "{\"status\":\"fail\",\"messages\":[\"会员不存在\"]}";
            Assert.Null(module.AnswerCustomerByNumber("A004", booking));

            // A blank number returns before any request, so only the four earlier queries were
            // recorded.
            Assert.Null(module.AnswerCustomerByNumber("  ", booking));              // nothing typed: the store is not asked
            Assert.Equal(4, requests.Count);
            Assert.Empty(booking.Calls);
        }

        /// <summary>
        /// Stands in for the booking's view model (its ICustomerSelectorActionHander): records the selector's calls.
        /// </summary>
        private class Requester : ICustomerSelectorActionHander
        {
            /// <summary>
            /// Records the callbacks in order; the tests compare it as a whole list.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            public Customer Customer { get; private set; }

            public bool ChangeCustomer(Customer customer, out string msg)
            {
                msg = string.Empty;
                Calls.Add("change " + customer?.UId);
                Customer = customer;
                return true;
            }

            public bool OnCustomerChanging(Customer currentCustomer, Customer newCustomer)
            {
                Calls.Add("changing");
                return true;
            }

            public void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer)
            {
                Calls.Add("changed " + currentCustomer?.UId);
            }
        }

        /// <summary>
        /// Every request gets the current reply, whatever its path.
        /// </summary>
        private void Serve()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                // Once the listener is closed GetContext throws, and any exception ends the loop.
                try { ctx = listener.GetContext(); } catch { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                // Locked because this thread appends while the test thread reads the list.
                lock (requests)
                {
                    requests.Add(ctx.Request.Url.AbsolutePath + " " + body);
                }
                var bytes = Encoding.UTF8.GetBytes(reply ?? "{}");
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }
    }
}
