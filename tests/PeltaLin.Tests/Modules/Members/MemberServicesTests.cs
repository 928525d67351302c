/*
 * Runs member search, recharge and booking calls end to end over HTTP, with a listener on a free
 * loopback port answering as the store server. Two areaDomainConfig rows map both context paths
 * the calls use to that port. Serve parses each body as JSON, records the path and body, and
 * replies with the string the current answer delegate returns. Each test therefore installs its
 * answer before calling CustomerManagerEx or AppointmentServices. The constructor swaps in a
 * retail store account, and Dispose restores it and clears the area-domain cache.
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
using PosTouch;
using Xunit;

namespace PeltaLin.Tests.Modules.Members
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// The member pages' server calls, under the customer and appointment view models (which are WPF
    /// and do not run here): the member search by phone and by card number (CustomerManagerEx.QueryCustomer,
    /// which the customer selector runs), a recharge with its gift (CustomerManagerEx.Recharge, as the
    /// recharge page sends it) and a booking added and moved to another time (IAppointmentServices, as
    /// AddAppointmentViewModel.Save and AppointmentTimeEditViewModel.Save send them). The store server is
    /// a local HTTP server on 127.0.0.1 that the till's area-domain settings point to.
    /// </summary>
    [Collection("Domain database")]
    public class MemberServicesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "members-services-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        /// <summary>
        /// Path and parsed body in arrival order; tests read entries by index.
        /// </summary>
        private readonly List<KeyValuePair<string, JObject>> requests = new List<KeyValuePair<string, JObject>>();
        /// <summary>
        /// Captured before the constructor swaps the account, so Dispose can restore it.
        /// </summary>
        private readonly Owner accountBefore = SecurityContext.Account;
        /// <summary>
        /// Called on the listener thread for every request, so it must be assigned before the first
        /// request arrives.
        /// </summary>
        private Func<string, JObject, string> answer;

        public MemberServicesTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Both rows point at the same port: recharge goes through peltalin-api and the
                // other calls through peltalin-api2.
                connection.ExecuteNonQuery("INSERT INTO areaDomainConfig (id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES (1, 1, 'peltalin-api', '', '127.0.0.1', " + port + ", 'http'), (2, 1, 'peltalin-api2', '', '127.0.0.1', " + port + ", 'http')");
            }
            new AreaDomainServices().ClearAreaDomainCache();
            // A retail owner built from account and password; QueryCustomer, Recharge and
            // QueryCustomerByUid take it as their first argument.
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner("store01", "pw") { IndustryVersion = IndustryVersion.Retail });
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            stop.Cancel();
            listener.Close();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            new AreaDomainServices().ClearAreaDomainCache();
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void MemberIsFoundByPhone_AndByCardNumber_AndAnUnknownNumberGetsTheServersMessage()
        {
            var members = new[]
            {
                new JObject { ["uid"] = 801, ["name"] = "Ann", ["number"] = "A001", ["tel"] = "13800000001", ["icCardIdNumber"] = "IC-9001", ["money"] = 50 },
                new JObject { ["uid"] = 802, ["name"] = "Bo", ["number"] = "B002", ["tel"] = "13900000002", ["icCardIdNumber"] = "IC-9002", ["money"] = 0 },
            };
            answer = (path, body) =>
            {
                // Mirrors the server's search: a number field matches either tel or card number,
                // and an icCardIdNumber field matches the IC card. No match gives the fail
                // message.
                var found = members.Where(m => (string)body["number"] != null && ((string)m["tel"] == (string)body["number"] || (string)m["number"] == (string)body["number"])
                    || (string)body["icCardIdNumber"] != null && (string)m["icCardIdNumber"] == (string)body["icCardIdNumber"]).ToList();
                return found.Count == 0
                    ? "{\"status\":\"fail\",\"messages\":[\"会员不存在\"]}"
                    : new JObject { ["status"] = "success", ["data"] = new JObject { ["totalSize"] = found.Count, ["result"] = new JArray(found) } }.ToString();
            };

            // A phone number goes out in the number field, and the single match comes back in
            // result.
            var byPhone = CustomerManagerEx.QueryCustomer(SecurityContext.Account, "13800000001", out var msg);
            Assert.Equal("", msg);
            Assert.Equal(801, byPhone.result.Single().UId);
            Assert.Equal("/peltalin-api2/pos/v1/customer/queryCustomerPage", requests[0].Key);

            // With the trailing true, the same text goes out as icCardIdNumber and the number
            // field is absent or null.
            var byCard = CustomerManagerEx.QueryCustomer(SecurityContext.Account, "IC-9002", out msg, true);
            Assert.Equal("Bo", byCard.result.Single().Name);
            Assert.Equal("IC-9002", (string)requests[1].Value["icCardIdNumber"]);
            Assert.Null(requests[1].Value["number"]?.Value<string>());

            // On a fail reply QueryCustomer returns null and passes the server's message through
            // msg.
            Assert.Null(CustomerManagerEx.QueryCustomer(SecurityContext.Account, "13700000000", out msg));
            Assert.Equal("会员不存在", msg);
        }

        [Fact]
        public void RechargeWithItsGift_RaisesTheMembersBalanceByBoth()
        {
            decimal balance = 50m;
            // A recharge adds both amounts to the server's balance, and any other path reports
            // that balance: 50 + 100 + 20 = 170.
            answer = (path, body) =>
            {
                if (path.EndsWith("/customer/recharge/"))
                {
                    balance += (decimal)body["rechargeMoney"] + (decimal)body["giftMoney"];
                    return "{\"status\":\"success\"}";
                }
                return new JObject { ["status"] = "success", ["data"] = new JObject { ["uid"] = 801, ["name"] = "Ann", ["money"] = balance } }.ToString();
            };
            var recharge = new Recharge { Id = 5001, CustomerUId = 801, CashierUId = 11, Money = 100m, GiftMoney = 20m, PayMethod = "现金", PayMethodCode = 1, Createtime = DateTime.Now, RechargeType = 1 };

            Assert.True(CustomerManagerEx.Recharge(SecurityContext.Account, recharge, out var msg));
            // Recharge uses the other context path, ending in the slash the answer's EndsWith
            // checks for.
            Assert.Equal("/peltalin-api/api/auth/pad/customer/recharge/", requests[0].Key);
            Assert.Equal(801L, (long)requests[0].Value["customerUid"]);
            Assert.Equal(1, (int)requests[0].Value["rechargeChannelCode"]);

            // Read back by uid through the same server; 170 shows both Money and GiftMoney reached
            // the recharge body.
            Assert.True(CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, 801, out var member));
            Assert.Equal(170m, member.Money);
        }

        [Fact]
        public void RechargeRefused_KeepsTheServersMessage()
        {
            // Every call fails with an error code and a message; only the message is checked.
            answer = (path, body) => "{\"status\":\"fail\",\"errorCode\":2001,\"messages\":[\"会员已停用\"]}";
            var recharge = new Recharge { Id = 5002, CustomerUId = 802, Money = 100m, GiftMoney = 20m, Createtime = DateTime.Now };

            Assert.False(CustomerManagerEx.Recharge(SecurityContext.Account, recharge, out var msg));
            Assert.Equal("会员已停用", msg);
        }

        [Fact]
        public void BookingIsAdded_ThenMovedToAnotherTimeKeepingItsLength()
        {
            var day = DateTime.Today.AddDays(1);
            // updateAppointment is refused with status 1 and a message when the new start is
            // before 09:00 that day. Every other call gets status 2, which the asserts show counts
            // as success.
            answer = (path, body) => path.EndsWith("/updateAppointment") && (DateTime)body["appointment"]["beginDateTime"] < day.AddHours(9)
                ? "{\"status\":1,\"msg\":\"该时间不在营业时间内\"}"
                : "{\"status\":2}";
            var services = new AppointmentServices();
            var booking = new AppointmentModel { customerName = "Ann", customerTel = "13800000001", beginDateTime = day.AddHours(10), endDateTime = day.AddHours(11), status = 0 };

            // The booking goes out nested under an appointment object, and the tel is checked
            // there.
            Assert.True(services.AddAppointment(booking, out var msg));
            Assert.Equal("/peltalin-api2/pos/v1/appointment/addappomient", requests[0].Key);
            Assert.Equal("13800000001", (string)requests[0].Value["appointment"]["customerTel"]);

            // the time page moves the start and keeps the hour's length, then sends the booking as an update
            booking.uid = 77;
            booking.beginDateTime = day.AddHours(14).AddMinutes(30);
            booking.endDateTime = day.AddHours(15).AddMinutes(30);
            Assert.True(services.EditAppomient(booking, false, out msg));
            Assert.Equal("/peltalin-api2/pos/v1/appointment/updateAppointment", requests[1].Key);
            Assert.Equal(day.AddHours(14).AddMinutes(30), (DateTime)requests[1].Value["appointment"]["beginDateTime"]);
            // The update carries the uid set above.
            Assert.Equal(77L, (long)requests[1].Value["appointment"]["uid"]);

            // A 07:00 start is before the server's 09:00 limit, so the edit returns false with the
            // reply's msg text.
            booking.beginDateTime = day.AddHours(7);
            Assert.False(services.EditAppomient(booking, false, out msg));
            Assert.Equal("该时间不在营业时间内", msg);
        }

        /// <summary>
        /// Runs on a worker task until the listener closes. An empty body is recorded as an empty
        /// JObject, while a body that is not JSON makes JObject.Parse throw and ends the task.
        /// </summary>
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
                var json = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
                // Locked because this thread appends while the test thread reads the list.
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
