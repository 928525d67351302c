/*
 * Drives ICustomerServices.CardToCardRecharge, resolved from InstanceFactory, against an
 * HttpListener that takes the place of the store server. The constructor builds a fresh till
 * database and points its area-domain rows at the listener's loopback port. It also clears the
 * area-domain cache so those rows are read, and sets a retail store account on SecurityContext
 * through reflection. Serve records each request path and JSON body and replies with whatever the
 * answer delegate returns, so a test sets answer before calling the service. Dispose stops the
 * loop, restores the previous account and releases the database.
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
using Newtonsoft.Json.Linq;
using Xunit;

namespace PeltaLin.Tests.Members
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// The card-to-card transfer of the member recharge screen (054 RechargeCardToCardViewModel, a WPF view model
    /// that does not run here) sends the transfer through the member services the till maps (ObjectInitializer:
    /// ICustomerServices). The store server is a local HTTP server on 127.0.0.1 that the till's area-domain
    /// settings point to.
    /// </summary>
    [Collection("Domain database")]
    public class MemberCardToCardTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "members2-card2card-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        /// <summary>
        /// Written by the Serve thread and read by the test thread; each entry pairs the request's
        /// absolute path with its parsed JSON body.
        /// </summary>
        private readonly List<KeyValuePair<string, JObject>> requests = new List<KeyValuePair<string, JObject>>();
        /// <summary>
        /// Captured at construction so Dispose can put back the account that other tests in the
        /// collection expect.
        /// </summary>
        private readonly Owner accountBefore = SecurityContext.Account;
        private Func<string, JObject, string> answer;

        public MemberCardToCardTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Both rows name the same host and port; the recharge path asserted below begins
                // with the first row's contextPath, peltalin-api.
                connection.ExecuteNonQuery("INSERT INTO areaDomainConfig (id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES (1, 1, 'peltalin-api', '', '127.0.0.1', " + port + ", 'http'), (2, 1, 'peltalin-api2', '', '127.0.0.1', " + port + ", 'http')");
            }
            // Without this, the services could keep area-domain settings cached from an earlier
            // test's database.
            new AreaDomainServices().ClearAreaDomainCache();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner("store01", "pw") { IndustryVersion = IndustryVersion.Retail });
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            stop.Cancel();
            // Closing the listener makes the pending GetContext throw, and Serve catches that to
            // leave its loop.
            listener.Close();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            new AreaDomainServices().ClearAreaDomainCache();
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Clears pooled SQLite connections so none stays open on the temporary database file
            // after the test.
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void Transfer_SendsBothMembersAndTheAmount_AndARefusalKeepsTheServersMessage()
        {
            // Refuses any transfer above 80 with status 1 and a message; anything else gets status
            // 2, which the service takes as success. So 30 passes and 120 is refused with the
            // server's text.
            answer = (path, body) => (decimal)body["transferMoney"] > 80m
                ? "{\"status\":1,\"msg\":\"转出会员余额不足\"}"
                : "{\"status\":2}";
            var services = InstanceFactory.Current.GetInstance<ICustomerServices>();
            var model = new CardToCardRechargeRequestModel { uid = 9001, cashierUid = 11, fromCustomerUid = 801, toCustomerUid = 802, transferMoney = 30m, datetime = DateTime.Now, remark = "转给家人" };

            Assert.True(services.CardToCardRecharge(model, out var msg));
            Assert.Equal("/peltalin-api/api/auth/pad/customer/card2card/recharge/", requests[0].Key);
            Assert.Equal(801L, (long)requests[0].Value["fromCustomerUid"]);
            Assert.Equal(802L, (long)requests[0].Value["toCustomerUid"]);
            Assert.Equal(30m, (decimal)requests[0].Value["transferMoney"]);

            model.transferMoney = 120m;
            Assert.False(services.CardToCardRecharge(model, out msg));
            Assert.Equal("转出会员余额不足", msg);
        }

        private void Serve()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                // An empty body becomes an empty object, so answer always receives a JObject.
                var json = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
                lock (requests)
                {
                    requests.Add(new KeyValuePair<string, JObject>(ctx.Request.Url.AbsolutePath, json));
                }
                var bytes = Encoding.UTF8.GetBytes(answer(ctx.Request.Url.AbsolutePath, json));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }
    }
}
