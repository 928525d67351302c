/*
 * Runs the coupon and ticket services against a recording IStoreApiServices. A RealProxy turns
 * every call into a line holding the method name, the path and the JSON of the body, and it
 * answers with whatever reply the test has set. The proxy is mapped into InstanceFactory in the
 * constructor and removed in Dispose, which also clears the current ticket and disposes the
 * TillStart. The tests check the held-order coupon check's verdicts and messages, the requests for
 * coupon search and refund, and the online brand number with its fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using global::PosTouch._Model;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data;
    using ObjectsContainer = PeltaLin.Infrastructure.ObjectsContainer;

    /// <summary>ICouponServices and ITicketServices as ObjectInitializer maps them: the cart's coupon check
    /// before an order taking in held orders, the coupon sale history's search and refund, and the online
    /// brand number; the store API is a stand-in recording each call and answering with the reply set.</summary>
    [Collection("Domain database")]
    public class CouponAndTicketServicesTests : IDisposable
    {
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();
        private readonly List<string> calls = new List<string>();
        /// <summary>
        /// Each test sets this before the call it should answer; the proxy returns it whatever
        /// method was called.
        /// </summary>
        private ApiResult reply;

        public CouponAndTicketServicesTests()
        {
            // Records the first argument as the path and the second serialized to JSON, in the
            // form of the call strings asserted below.
            var api = new StoreApi((method, path, body) => { calls.Add(method + " " + path + " " + JsonHelper.ToJson(body)); return reply; });
            // Services that resolve IStoreApiServices through InstanceFactory get this proxy.
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (IStoreApiServices)api.GetTransparentProxy());
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<IStoreApiServices>(null);
            V_Ticket.Current = null;
            till.Dispose();
        }

        private static ApiResult<List<PromotionCouponBatchValidateResult>> Validated(params PromotionCouponBatchValidateResult[] results) =>
            new ApiResult<List<PromotionCouponBatchValidateResult>> { Status = ResponseStatus.Success, Data = results.ToList() };

        /// <summary>
        /// Runs CouponCheckState.CheckCoupons and returns its result together with the errorMsg it
        /// left.
        /// </summary>
        private static bool CheckHeldOrderCoupons(out string msg)
        {
            var check = new CouponCheckState();
            var ok = check.CheckCoupons();
            msg = check.errorMsg;
            return ok;
        }

        [Fact]
        public void CartCouponCheck_SendsTheScannedCodes_AndPassesOnlyWhenEveryCouponCanBeUsed()
        {
            V_Ticket.Current.Coupons = new List<PromotionCoupon> { new PromotionCoupon { Code = "C1" }, new PromotionCoupon { Code = "X9", ThirdPartCouponCode = "DY77" } };
            reply = Validated(new PromotionCouponBatchValidateResult { code = "C1", canUse = 1 }, new PromotionCouponBatchValidateResult { code = "DY77", canUse = 1 });

            Assert.True(CheckHeldOrderCoupons(out _));
            // Each coupon sends its ThirdPartCouponCode when one is set and its Code otherwise, so
            // X9 goes out as DY77.
            Assert.Equal("DoJavaApiRequest peltalin-api/api/auth/promotioncoupon/batchValidate {\"codes\":[\"C1\",\"DY77\"]}", calls.Single());

            reply = Validated(new PromotionCouponBatchValidateResult { code = "C1", canUse = 1 }, new PromotionCouponBatchValidateResult { code = "DY77", canUse = -1, validateErrorMsg = "already used" });
            // One result with canUse -1 fails the whole check, and its validateErrorMsg becomes
            // the message.
            Assert.False(CheckHeldOrderCoupons(out var msg));
            Assert.Equal("already used", msg);

            reply = Validated(new PromotionCouponBatchValidateResult { code = "C1", canUse = 4 });
            // A canUse other than 1 with no error text fails the check with a message that names
            // the code, here C1.
            Assert.False(CheckHeldOrderCoupons(out msg));
            Assert.Equal("优惠券C1不可使用！", msg);

            reply = new ApiResult<List<PromotionCouponBatchValidateResult>> { Status = ResponseStatus.Fail, Message = "offline" };
            // A failed API status fails the check and passes the server's message through.
            Assert.False(CheckHeldOrderCoupons(out msg));
            Assert.Equal("offline", msg);

            V_Ticket.Current.Coupons = null;   // no coupons: nothing to ask
            calls.Clear();
            Assert.True(CheckHeldOrderCoupons(out _));
            Assert.Empty(calls);
        }

        [Fact]
        public void CouponSaleHistory_SearchAndRefund_GoToTheCouponService()
        {
            var services = ObjectsContainer.GetObject<ICouponServices>();
            reply = new QueryCouponOrderByCouponCodeResponseModel { Status = ResponseStatus.Success, result = new CouponOrder { couponOrderNo = "CO1", couponCodeInfoList = new List<CouponCodeInfo> { new CouponCodeInfo { couponCode = "C1" } } } };
            // The reply is the response model that the query reads; its result comes back as the
            // out order.
            Assert.True(services.QueryCouponOrderByCouponCode("C1", out var order, out _));
            Assert.Equal("CO1", order.couponOrderNo);

            reply = new ApiResult { Status = ResponseStatus.Fail, Message = "state changed" };
            Assert.False(services.RefundCouponCodeOfCouponOrder("CO1", new List<string> { "C1" }, out var msg));
            Assert.Equal("state changed", msg);   // the history keeps its local sale records
            Assert.Equal(new[] {
                "DoCouponServiceApiRequest /zdcloud-gateway/coupon-service/coupon_code/queryCouponOrderByCouponCode {\"couponCode\":\"C1\"}",
                "DoCouponServiceApiRequest /zdcloud-gateway/coupon-service/coupon_code/refundCouponCodeOfCouponOrder {\"couponOrderNo\":\"CO1\",\"couponCodeList\":[\"C1\"]}" }, calls);
        }

        [Fact]
        public void OnlineBrandNumber_IsTheServersNumber_OrTheOrderNumbersLastFourWhenRefused()
        {
            var brands = new OnlineBrandService();
            reply = new ApiResult<string> { Status = ResponseStatus.Success, Data = "A017" };
            // On success the server's Data is returned unchanged as the brand number.
            Assert.Equal("A017", brands.GenerateBrandNumber("202401010001234"));
            Assert.Equal("DoOrderNumberApiRequest /orderNumber/generateOrderTableNumber {\"sn\":\"202401010001234\"}", calls.Single());

            reply = new ApiResult<string> { Status = ResponseStatus.Fail, Message = "busy" };
            // When the server refuses, the last four characters of the web order number are used:
            // MT12345678 gives 5678.
            Assert.Equal("5678", brands.GenerateBrandNumberForWebOrder("MT12345678", "meituan"));
            Assert.Contains("{\"webNo\":\"MT12345678\",\"deliveryPlatform\":\"meituan\"}", calls.Last());
        }

        /// <summary>
        /// Proxies IStoreApiServices, so every call made on the transparent proxy arrives in
        /// Invoke.
        /// </summary>
        private class StoreApi : RealProxy
        {
            private readonly Func<string, object, object, object> answer;

            public StoreApi(Func<string, object, object, object> answer) : base(typeof(IStoreApiServices)) { this.answer = answer; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Passes the method name and the first two arguments to the answer and returns its
                // value together with the call's own arguments. A proxied method with fewer than
                // two arguments throws at call.Args[1].
                return new ReturnMessage(answer(call.MethodName, call.Args[0], call.Args[1]), call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
