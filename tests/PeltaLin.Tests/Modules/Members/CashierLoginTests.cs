/*
 * Drives CashierLoginService through three steps over a fresh till database seeded with five
 * cashiers and two auth rows: finding a cashier by job number, checking the password and signing
 * in. Sign-in goes through a RealProxy answering IStoreApiServices, which records each job-number
 * and password pair, so the tests can tell which refusals happen locally and which come from the
 * server. After a successful sign-in, ICashierServices.Authentication is checked against the
 * seeded auth rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Xunit;

namespace PeltaLin.Tests.Modules.Members
{
    using PeltaLin.CashierManagerModule.Models;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>The cashier log-in page's rules (CashierLoginService) and the signed-in cashier's rights, over a till db.</summary>
    [Collection("Domain database")]
    public class CashierLoginTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "members-cashier-" + Guid.NewGuid().ToString("N"));
        private readonly StoreServer server = new StoreServer();
        /// <summary>
        /// Cashier.Current is process-wide, so the value from before the test is kept here,
        /// restored in Dispose and compared against when sign-in fails.
        /// </summary>
        private readonly Cashier cashierBefore = Cashier.Current;

        public CashierLoginTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (IStoreApiServices)server.GetTransparentProxy());
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                // Seeded cases: 1001 enabled with front-end rights, 1002 disabled, 1003 without
                // front-end rights, 1004 with both rights but refused by the server, and 1005 with
                // enable -1, which FindCashier does not return.
                conn.ExecuteNonQuery("INSERT INTO cashier (uId, jobNumber, name, password, enable, authFrontend, authBackend) VALUES (11, '1001', 'Ann', 'pw', 1, 1, 0), (12, '1002', 'Bob', 'pw', 0, 1, 0), (13, '1003', 'Cy', 'pw', 1, 0, 1), (14, '1004', 'Di', 'pw', 1, 1, 1), (15, '1005', 'Ed', 'pw', -1, 1, 1)");
                // 1001 holds CUSTOMERCHARGE with an enabled row and CUSTOMEREDIT with a disabled
                // one, so the two checks below split true and false.
                conn.ExecuteNonQuery("INSERT INTO cashierAuth (uId, cashierUId, authUId, enable) VALUES (1, 11, " + (long)CashierAuthKey.CUSTOMERCHARGE + ", 1), (2, 11, " + (long)CashierAuthKey.CUSTOMEREDIT + ", 0)");
            }
        }

        public void Dispose()
        {
            Cashier.Current = cashierBefore;
            SecurityContext.CasherSignBindDeviceVipTypes = null;
            InstanceFactory.Current.RemoveMap<IStoreApiServices>(null);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PasswordLogIn_SignsTheCashierInWithTheServer_AndRightsFollowTheCashiersAuthRows()
        {
            var login = new CashierLoginService();
            // The spaces around the job number are trimmed before the lookup.
            var cashier = login.FindCashier(" 1001 ", out _);
            Assert.False(login.CheckPassword(cashier, "bad", out var msg));
            Assert.Contains("密码错误", msg);

            // The && runs SignIn only after the password check passes; the wrong password above
            // sent nothing, as the single recorded sign-in shows.
            Assert.True(login.CheckPassword(cashier, "pw", out _) && login.SignIn(cashier, out msg));
            Assert.Equal(11, Cashier.Current.UId);
            Assert.Equal(new[] { "1001/pw" }, server.SignIns);
            // Sign-in also writes a cashier result row whose LoginTime equals the cashier's
            // LastLoginTime.
            Assert.Equal(Cashier.Current.LastLoginTime, new CashierResultRepository().GetLastCashierResultByCashierId(11).LoginTime);

            var services = ObjectsContainer.GetObject<ICashierServices>();
            Assert.True(services.Authentication(CashierAuthKey.CUSTOMERCHARGE));
            Assert.False(services.Authentication(CashierAuthKey.CUSTOMEREDIT));
            Assert.False(services.Authentication(CashierAuthKey.AuthBackend));
            Assert.False(services.Authentication(CashierAuthKey.PASSPRODUCTBACKCARD));
            // The same key with no auth row fails alone but passes when true is given as the
            // second argument.
            Assert.True(services.Authentication(CashierAuthKey.PASSPRODUCTBACKCARD, true));
            // The batch check fails if any key fails and reports only the failing ones, here
            // CUSTOMEREDIT.
            Assert.False(services.Authentication(new[] { new CashierAuthVerify(CashierAuthKey.CUSTOMERCHARGE), new CashierAuthVerify(CashierAuthKey.CUSTOMEREDIT) }, out var failed));
            Assert.Equal(CashierAuthKey.CUSTOMEREDIT, failed.Single().CashierAuthKey);
        }

        [Fact]
        public void UnknownDeletedDisabledOrTillLessCashiers_AndAServerRefusal_DoNotLogIn()
        {
            var login = new CashierLoginService();
            Assert.Null(login.FindCashier("9999", out var msg));
            Assert.Contains("不存在", msg);
            Assert.Null(login.FindCashier("1005", out _));
            Assert.Null(login.FindCashier(" ", out msg));
            Assert.Contains("请输入工号", msg);
            // An empty password is rejected even for an existing cashier.
            Assert.False(login.CheckPassword(login.FindCashier("1001", out _), "", out msg));

            // Each case pairs a job number with text that its refusal message must contain.
            foreach (var (number, text) in new[] { ("1002", "停用"), ("1003", "前台登录权限"), ("1004", "授权已过期") })
            {
                Assert.False(login.SignIn(login.FindCashier(number, out _), out msg));
                Assert.Contains(text, msg);
            }
            // Only 1004 reached the server, so the disabled cashier and the one without front-end
            // rights are refused before any request is made.
            Assert.Equal(new[] { "1004/pw" }, server.SignIns);
            // A refused sign-in leaves Cashier.Current unchanged and writes no cashier result row.
            Assert.Same(cashierBefore, Cashier.Current);
            Assert.Null(new CashierResultRepository().GetLastCashierResultByCashierId(14));
        }

        /// <summary>
        /// The store server at the store-API seam (no part holds the client): its cashier sign-in
        /// refuses cashier 1004 (an expired licence) and accepts the others, asking for no licence
        /// binding.
        /// </summary>
        private class StoreServer : RealProxy
        {
            public readonly List<string> SignIns = new List<string>();

            public StoreServer() : base(typeof(IStoreApiServices)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                CashierSignInApiResult reply = null;
                // Only DoJavaApiRequest on the cashier sign-in path is answered; any other call
                // gets a null return instead of an exception.
                if (call.MethodName == "DoJavaApiRequest" && (string)call.Args[0] == "peltalin-api/api/auth/pad/cashier/signin/")
                {
                    var request = (CashierSignInRequestModel)call.Args[1];
                    SignIns.Add(request.CashierJobNumber + "/" + request.CashierPassword);
                    reply = request.CashierJobNumber == "1004"
                        ? new CashierSignInApiResult { Status = PeltaLin.Domain.Objects.ResponseStatus.Fail, Msg = "当前账号的授权已过期" }
                        : new CashierSignInApiResult { Status = PeltaLin.Domain.Objects.ResponseStatus.Success, NeedBindVipTypes = new int[0] };
                }
                return new ReturnMessage(reply, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
