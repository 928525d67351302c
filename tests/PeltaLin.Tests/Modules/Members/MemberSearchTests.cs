/*
 * Covers loading a member's attached info and refreshing it through CustomerManagerEx and
 * ICustomerServices, with no network. IStoreApiServices is mapped to a RealProxy whose every call
 * is answered by a delegate. The default delegate logs each call's path and JSON-serialised body,
 * then returns the reply stored for that path. A path with no stored reply throws
 * KeyNotFoundException. The constructor seeds one enabled pass product and one disabled
 * cash-coupon rule, which decide the flags the query sends. Dispose removes the mapping and
 * deletes the database.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using PosTouch;
using Xunit;

namespace PeltaLin.Tests.Modules.Members
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure.Data;
    using ObjectsContainer = PeltaLin.Infrastructure.ObjectsContainer;

    /// <summary>A found member's attached info as PosTouch loads it (CustomerManagerEx.QueryAttachedInfo, asking for
    /// what the till holds) and refreshes it onto the member through ICustomerServices, over a till posDB; the store
    /// API is a stand-in answering per path.</summary>
    [Collection("Domain database")]
    public class MemberSearchTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "member-search-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// One "path body" entry per call, in call order; tests read entries by index, so the order
        /// of calls matters.
        /// </summary>
        private readonly List<string> calls = new List<string>();
        /// <summary>
        /// Keyed by the exact path, without a leading slash; the proxy casts the first argument to
        /// string for the lookup.
        /// </summary>
        private readonly Dictionary<string, ApiResult> replies = new Dictionary<string, ApiResult>();

        public MemberSearchTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // For every interface method, the proxy treats the first argument as the path and the
            // second as the body.
            var api = new StoreApi((path, body) => { calls.Add(path + " " + JsonHelper.ToJson(body)); return replies[(string)path]; });
            // Replaces any earlier mapping, so services resolved after this point get the proxy.
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (IStoreApiServices)api.GetTransparentProxy());
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // These rows drive the needPassProduct and needCashCouponCode values asserted in
                // the first test.
                connection.ExecuteNonQuery("INSERT INTO Passproduct (uid, enable) VALUES (61, 1)");
                connection.ExecuteNonQuery("INSERT INTO cashCouponRule (uid, enable) VALUES (71, 0)");
            }
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<IStoreApiServices>(null);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FoundMember_GetsTheAttachedInfoTheTillAsksFor_AndItsPassProductsAreCheckedOnline()
        {
            // The attached info carries one pass product, uid 9001, which RefreshAttachedInfo then
            // sends for validation.
            replies["peltalin-api2/pos/v1/customer/queryAttachedInfo"] = new QueryAttachedInfoResponseModel { Status = ResponseStatus.Success, data = new CustomerAttachedInfo { customerPassProducts = new List<CustomerPassProduct> { new CustomerPassProduct { Uid = 9001 } } } };
            replies["peltalin-api2/pos/v1/passProduct/validateCustomerPassProduct"] = new ValidateCustomerPassProductResult { Status = ResponseStatus.Success, data = new[] { new ValidateCustomerPassProduct { customerPassproductUid = 9001, canUse = 1, availableTimes = 3 } } };

            Assert.True(CustomerManagerEx.QueryAttachedInfo(801, out var info, out var msg));
            Assert.Equal("", msg);
            Assert.Contains("\"customerUid\":801", calls[0]);
            Assert.Contains("\"needPassProduct\":1", calls[0]);        // the till sells pass products
            Assert.Contains("\"needCashCouponCode\":0", calls[0]);     // its only cash coupon rule is disabled

            // RefreshAttachedInfo reads AttachedInfoResult, sends its pass-product uids with the
            // member's uid, and copies the validation result onto the member: 3 available times
            // for 9001.
            var member = new Customer(801, "Ann", "A001", 0, 0) { AttachedInfoResult = info };
            ObjectsContainer.GetObject<ICustomerServices>().RefreshAttachedInfo(member);
            Assert.Equal(3, member.ValidateCustomerPassProducts.Single(p => p.customerPassproductUid == 9001).availableTimes);
            Assert.Contains("\"customerUid\":801,\"customerPassProductUids\":[9001]", calls[1]);
        }

        [Fact]
        public void NoMember_RefusedQueries_AndMembersWithoutPassProducts()
        {
            var services = ObjectsContainer.GetObject<ICustomerServices>();
            Assert.False(CustomerManagerEx.QueryAttachedInfo(0, out var info, out var msg));   // refused before the server
            Assert.Equal("会员uid为0", msg);
            // With uid 0 the delegate is never reached, so calls stays empty.
            Assert.Empty(calls);

            replies["peltalin-api2/pos/v1/customer/queryAttachedInfo"] = new QueryAttachedInfoResponseModel { Status = ResponseStatus.Fail, Message = "会员不存在" };
            // A fail reply gives false, null info and the server's message in msg.
            Assert.False(CustomerManagerEx.QueryAttachedInfo(802, out info, out msg));
            Assert.Null(info);
            Assert.Equal("会员不存在", msg);

            replies["peltalin-api2/pos/v1/customer/queryCustomerByAliUserId"] = new CustomerFullInfoResult { Status = ResponseStatus.Fail, Message = "未开通会员" };
            // The Ali user id lookup follows the same pattern: a fail reply gives false, a null
            // customer and the server's message.
            Assert.False(services.QueryCustomerByAliUserId("2088", "T1", out var customer, out msg));
            Assert.Null(customer);
            Assert.Equal("未开通会员", msg);      // shown to the cashier

            var member = new Customer(803, "Bo", "B001", 0, 0) { AttachedInfoResult = new CustomerAttachedInfo() };
            // An empty attached info has no pass products, so no validation call is made.
            services.RefreshAttachedInfo(member);
            Assert.Empty(member.ValidateCustomerPassProducts);       // nothing to check online
            // Only the two failed queries above were recorded.
            Assert.Equal(2, calls.Count);
        }

        [Fact]
        public void PayCodeMember_IsKept_WhenTheFullRecordLookupFails()
        {
            // This test maps its own proxy, so the shared replies dictionary is not used here.
            var accountBefore = SecurityContext.Account;
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner { Account = "store01", Password = "pw", UserId = "42" });
            // This delegate spots the pay-code call by its second argument and the uid lookup by
            // the first argument's ending. Every other call gets a fail reply.
            var api = new StoreApi((path, body) =>
            {
                calls.Add(path + " " + (body as string));
                if ((body as string) == "pos/v1/Customer/AuthCodeToCustomer")
                    return new ApiResult<Customer> { Status = ResponseStatus.Success, Data = new Customer(801, "Ann", "A001", 0, 0) { Enable = 1 } };
                if (((string)path).EndsWith("queryCustomerByUid"))
                    return "{\"status\":\"fail\",\"messages\":[\"timeout\"]}";     // the uid lookup fails
                return new QueryAttachedInfoResponseModel { Status = ResponseStatus.Fail, Message = "none" };
            });
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (IStoreApiServices)api.GetTransparentProxy());
            try
            {
                // The pay-code call returns member 801, but the follow-up lookup by uid fails. The
                // assertion requires the method to return the pay-code member anyway.
                var member = CustomerManagerEx.QueryCustomerByPayCode("28880001", -2900);
                Assert.Equal(801, member?.UId);      // the pay-code answer, not "no member"
                Assert.Contains(calls, c => c.Contains("queryCustomerByUid"));
            }
            finally
            {
                typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            }
        }

        /// <summary>
        /// Every call on the proxied IStoreApiServices arrives at Invoke as a method-call message.
        /// </summary>
        private class StoreApi : RealProxy
        {
            private readonly Func<object, object, object> answer;

            public StoreApi(Func<object, object, object> answer) : base(typeof(IStoreApiServices)) { this.answer = answer; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // The delegate's object becomes the call's return value and the arguments are
                // echoed back. That object must be assignable to the called method's return type,
                // and every call needs at least two arguments.
                return new ReturnMessage(answer(call.Args[0], call.Args[1]), call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
