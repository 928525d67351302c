using System;
using System.Linq;
using System.Net;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Members
{
    using PeltaLin.CashierManagerModule.Models;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;

    /// <summary>
    /// From PosTouch's start on an empty folder, with no mapping of the test's own: a cashier's sign-in on the log-in page
    /// (CashierLoginService) is routed by the area-domain rows, stored as the account's dispatch stores them, to the store
    /// server of the till's area, a listener on 127.0.0.1, with the till's identity: the client version of its
    /// edition, its ClientContext's full version as user agent and its system services' device id.
    /// </summary>
    [Collection("Domain database")]
    public class CashierSignInRequestTests : IDisposable
    {
        private readonly StoreBackEndListener store = new StoreBackEndListener();
        private readonly Cashier cashierBefore = Cashier.Current;

        public void Dispose()
        {
            Cashier.Current = cashierBefore;
            SecurityContext.CasherSignBindDeviceVipTypes = null;
            store.Dispose();
        }

        [Fact]
        public void A_cashiers_sign_in_reaches_the_store_with_the_tills_edition_version_and_device_id()
        {
            using (var connection = DBConnectionFactory.Create(Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO cashier (uId, jobNumber, name, password, enable, authFrontend, authBackend) VALUES (11, '1001', 'Ann', 'pw', 1, 1, 0)");
            }
            store.Reply = "{\"status\":\"success\"}";
            var login = new CashierLoginService();
            var cashier = login.FindCashier("1001", out var msg);

            Assert.True(login.SignIn(cashier, out msg), msg);

            Assert.StartsWith("/peltalin-api/api/auth/pad/cashier/signin/ ", store.Requests.Single());
            var headers = store.Headers.Single();
            Assert.Contains("\"pt\":\"通版\"", WebUtility.UrlDecode(headers["clientVersion"]));
            Assert.Equal("PC_POS-" + typeof(ClientContext).Assembly.GetName().Version, headers["User-Agent"]);
            Assert.Equal(ObjectsContainer.GetObject<ISystemServices>().GetDeviceId(), headers["deviceNumber"]);
        }
    }
}
