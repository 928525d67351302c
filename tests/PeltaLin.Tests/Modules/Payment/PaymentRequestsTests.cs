using System;
using System.Data.SQLite;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.Payment
{
    using global::PosTouch._Model;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.PaymentModule;
    using PeltaLin.Tests.PosTouch.Members;

    /// <summary>
    /// The requests the payment module answers besides the payment, with the till's start (the store listener's
    /// InitializeDomain) and the module's services as its start maps them (ModuleMain.MapServices, run at
    /// ApplicationInitialized). Their args are UIKit's BaseWindowOwner, a type holding a WPF Window that Mono cannot
    /// load, so the handlers' service steps are called: the coupon scan's check (ModuleMain.CheckFastCoupon, the
    /// handler then consumes the coupon over the args' window) and the refund by order number.
    /// </summary>
    [Collection("Domain database")]
    public class PaymentRequestsTests : IDisposable
    {
        private readonly StoreBackEndListener store = new StoreBackEndListener();

        public PaymentRequestsTests()
        {
            ModuleMain.MapServices();
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<IPeltaLinCouponFastConsume>(null);
            store.Dispose();
            SQLiteConnection.ClearAllPools();
        }

        /// <summary>A service path of the store back end (a row of the area's domains, as the dispatch stores them).</summary>
        private static void Route(int id, string contextPath)
        {
            DBHelper.ExecuteCommand("INSERT INTO areaDomainConfig(id, areaid, contextPath, forApiUrl, domain, port, scheme) SELECT " + id + ", 1, @path, '', domain, port, scheme FROM areaDomainConfig WHERE contextPath = 'peltalin-api'",
                new SQLiteParameter("@path", contextPath));
            new AreaDomainServices().ClearAreaDomainCache();
        }

        /// <summary>
        /// A scanned code: the coupon service says where it comes from (a store coupon, couponMode POSP), and the
        /// cart's store coupon scan validates it with the store (its product Latte, one use); a code the service
        /// knows nothing of is refused before anything is validated.
        /// </summary>
        [Fact]
        public void A_scanned_store_coupon_is_checked_by_its_origin_and_an_unknown_code_is_refused()
        {
            Route(3, "thirdPeltalinCouponV2");
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(901, 'Latte', 20, 5, 100, 1)");
            DBHelper.ExecuteCommand("INSERT INTO promotionRule(uId, type, enable, promotionCouponUid) VALUES(50, 'PromotionProductDiscount', 1, 5)");
            DBHelper.ExecuteCommand("INSERT INTO promotionProductDiscount(promotionRuleUId, productUId, promotionProductSelectionRuleUid) VALUES(50, 901, NULL)");
            new RetailShoppingcartInstance().Init(new V_Ticket(), null); // the cart registers its store coupon scan
            store.Reply = "{\"status\":\"success\",\"data\":null}";

            Assert.False(ModuleMain.CheckFastCoupon("X-9", true, out _, out _, out var msg));
            Assert.Equal("券码不存在", msg);
            Assert.Single(store.Requests);

            store.ReplyFor = path => path.EndsWith("getCouponOriginType")
                ? "{\"status\":\"success\",\"data\":{\"couponMode\":10,\"couponPayMethodCode\":0}}"
                : "{\"status\":\"success\",\"data\":[{\"code\":\"C-1\",\"canUse\":1,\"validateErrorMsg\":\"\",\"sdkPromotionCoupon\":{\"Uid\":5,\"Code\":\"C-1\",\"Name\":\"Latte coupon\"}}]}";
            Assert.True(ModuleMain.CheckFastCoupon("C-1", true, out _, out var quantity, out msg), msg);
            Assert.Equal(1, quantity);
            Assert.True(InstanceFactory.Current.GetInstance<IFastCouponScan>(ShoppingcartInstance.CouponProductInputKey).UseFastConsume); // the switch handed to the cart's scan
            Assert.Equal(new[] { "/thirdPeltalinCouponV2/getCouponOriginType {\"code\":\"C-1\",\"account\":\"store01\"}", "/peltalin-api/api/auth/promotioncoupon/batchValidate {\"codes\":[\"C-1\"],\"account\":\"store01\"}" },
                store.Requests.Skip(1));
        }

        /// <summary>A booking's deposit paid through a third party is refunded by its local order number and amount; a refusal gives the service's reason.</summary>
        [Fact]
        public void A_third_party_payment_is_refunded_by_its_order_number_and_a_refusal_gives_the_reason()
        {
            Route(3, "pos");
            store.Reply = "{\"status\":\"success\"}";
            Assert.True(ModuleMain.RefundThirdPayment("B-1", 30m, out var msg), msg);
            var request = store.Requests.Single();
            Assert.StartsWith("/pos/v1/UnifiedPayment/refund ", request);
            Assert.Contains("\"localOrderNo\":\"B-1\"", request);
            Assert.Contains("\"totalAmount\":30", request);

            store.Reply = "{\"status\":\"fail\",\"messages\":[\"原支付单不存在\"]}";
            Assert.False(ModuleMain.RefundThirdPayment("B-2", 30m, out msg));
            Assert.Equal("原支付单不存在", msg);
        }
    }
}
