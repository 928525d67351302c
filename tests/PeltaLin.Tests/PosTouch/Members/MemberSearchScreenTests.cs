/*
 * Runs the member search view models end to end over HTTP. The constructor builds a fresh posDB,
 * points the area-domain config at a free loopback port and starts an HttpListener on that port.
 * Its Serve loop records each request as path plus body and answers with whatever JSON the current
 * test put in reply. Each test sets reply first, runs a search, then checks both the recorded
 * requests and the view model's result. The signed-in account and the industry edition are swapped
 * for the test's own and put back in Dispose, together with the cache, the connections and the
 * temp folder, so later tests in the shared collection see the old state.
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
using Xunit;

namespace PeltaLin.Tests.PosTouch.Members
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data.Log;
    using global::PosTouch.ViewModels;
    using global::PosTouch.ViewModels.Customers.CustomerSearch;

    /// <summary>
    /// PosTouch's member search (the search dialog's CustomerSearchViewModel and the cart's search panel,
    /// CustomerDetectViewModel) as the cashier runs it: the keyword goes to the store's member query
    /// (CustomerManagerEx.QueryCustomer through the store API client), whose server is, by the till's area-domain
    /// settings, a listener on 127.0.0.1.
    /// </summary>
    [Collection("Domain database")]
    public class MemberSearchScreenTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own GUID folder, so the posDB it creates never collides with
        /// another run.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptm-member-search-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Filled by the Serve thread as path, one space, then body; tests read it after their
        /// search call has returned.
        /// </summary>
        private readonly List<string> requests = new List<string>();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        /// <summary>
        /// Read when the instance is built, before the constructor replaces them, so Dispose can
        /// restore the account and edition other tests expect.
        /// </summary>
        private readonly Owner accountBefore = SecurityContext.Account;
        private readonly IndustryVersion industryBefore = PosClientContext.IndustryVersion;
        /// <summary>
        /// Set by a test before it searches; Serve reads it for every reply, and null is answered
        /// with an empty JSON object.
        /// </summary>
        private string reply;

        public MemberSearchScreenTests()
        {
            // Closes the connections an earlier test left open so InitializeDomain opens this
            // test's new database.
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // Binding to port 0 lets the OS pick a free loopback port; the socket is stopped again
            // so HttpListener can take the same port below.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // the store API of the till's area: this machine
                connection.ExecuteNonQuery("INSERT INTO areaDomainConfig(id, areaid, contextPath, forApiUrl, domain, port, scheme) VALUES (1, 1, 'peltalin-api2', '', '127.0.0.1', " + port + ", 'http')");
            }
            // The area-domain lookup is cached, so the cache is cleared for the row just written
            // to be read on the first search.
            new AreaDomainServices().ClearAreaDomainCache();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner { Account = "store01", Password = "pw", UserId = "42", IndustryVersion = IndustryVersion.Normal });
            PosClientContext.IndustryVersion = IndustryVersion.Normal;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Serve runs on a pool thread for the whole test, so a synchronous search call can
            // block until its reply is written.
            Task.Run(Serve);
        }

        public void Dispose()
        {
            // Cancel ends the loop, and closing the listener makes a pending GetContext throw so
            // Serve returns.
            stop.Cancel();
            listener.Close();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            PosClientContext.IndustryVersion = industryBefore;
            new AreaDomainServices().ClearAreaDomainCache();
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            // An IOException, such as one from a file still held open, is swallowed so cleanup
            // does not fail the test.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void SearchDialog_AsksTheStoreForTheKeyword_AndTakesASingleMatchAtOnce()
        {
            reply = "{\"status\":\"success\",\"data\":{\"result\":[{\"uId\":801,\"name\":\"Ann\",\"number\":\"A001\",\"money\":35.5}]}}";
            // The spaces around the keyword must be trimmed before it is sent.
            var search = new CustomerSearchViewModel { Keyword = " 13800001111 " };

            Assert.True(search.Search(true));

            Assert.Single(requests);
            // The trailing space in the expected prefix ends the path, so a request to
            // queryCustomerPageByPetName would not match.
            Assert.StartsWith("/peltalin-api2/pos/v1/customer/queryCustomerPage ", requests[0]);
            Assert.Contains("\"number\":\"13800001111\"", requests[0]);     // trimmed
            Assert.Contains("\"pageSize\":10", requests[0]);
            Assert.Contains("\"enable\":1", requests[0]);                    // the normal edition lists only enabled,
            Assert.Contains("\"isLoss\":0", requests[0]);                    // not lost members
            // With exactly one match the dialog selects it at once: CurrentCustomer is uid 801 and
            // Message stays empty.
            Assert.Equal(801, search.CurrentCustomer.Customer.UId);
            Assert.Equal("", search.Message);
        }

        [Fact]
        public void SearchPanel_ListsTheMatchesAsRowsKeyedByUid_AndShowsWhyNothingWasFound()
        {
            var panel = new CustomerDetectViewModel();
            reply = "{\"status\":\"success\",\"data\":{\"result\":[{\"uId\":801,\"name\":\"Ann\",\"number\":\"A001\",\"money\":35.5},{\"uId\":802,\"name\":\"Bo\",\"number\":\"A002\",\"money\":0}]}}";

            Assert.True(panel.Search("A00"));
            Assert.Equal(new[] { 801L, 802L }, panel.SearchResult.Select(o => o.UId));
            // Each row is four strings: an empty first cell, the name, the balance as text (35.5)
            // and the uid as text.
            Assert.Equal(new[] { "", "Ann", "35.5", "801" }, panel.SearchResultStr[0]);     // empty, name, balance, row key
            Assert.Equal("802", panel.SearchResultStr[1][3]);

            // A failed status carries its reason in messages; the panel returns false, clears its
            // rows and shows that message.
            reply = "{\"status\":\"fail\",\"messages\":[\"会员不存在\"]}";
            Assert.False(panel.Search("nobody"));
            Assert.Empty(panel.SearchResultStr);          // the promotion banner shows again
            Assert.Equal("会员不存在", panel.Message);

            // A blank keyword returns false before any request, so the count stays at the two
            // requests made above.
            Assert.False(panel.Search("   "));             // nothing typed: the store is not asked
            Assert.Equal(2, requests.Count);
        }

        [Fact]
        public void PetShopEdition_SearchesByPetNameToo_WithFiftyRowsAndNoStatusFilter()
        {
            // Only the account's edition is switched here; PosClientContext stays Normal, and
            // Dispose puts the saved account back.
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner { Account = "store01", Password = "pw", UserId = "42", IndustryVersion = IndustryVersion.XieKe });
            reply = "{\"status\":\"success\",\"data\":{\"result\":[]}}";

            // An empty result list makes Search return false.
            Assert.False(new CustomerSearchViewModel { Keyword = "Lucky" }.Search(true));

            Assert.StartsWith("/peltalin-api2/pos/v1/customer/queryCustomerPageByPetName ", requests[0]);
            Assert.Contains("\"pageSize\":50", requests[0]);
            Assert.DoesNotContain("isLoss", requests[0]);
        }

        private void Serve()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                // GetContext blocks until a request comes; any exception, including the one raised
                // when Dispose closes the listener, ends the loop.
                try { ctx = listener.GetContext(); } catch { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                lock (requests)
                {
                    // The request is recorded before the response is written, so it is already in
                    // the list when the client's call returns.
                    requests.Add(ctx.Request.Url.AbsolutePath + " " + body);
                }
                // The reply is read per request, so a test can change it between searches as the
                // panel test does.
                var bytes = Encoding.UTF8.GetBytes(reply ?? "{}");
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }
    }
}
