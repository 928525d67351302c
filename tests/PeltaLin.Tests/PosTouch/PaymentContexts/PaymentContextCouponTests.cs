using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.PaymentContexts
{
    using global::PosTouch.ViewModels.Payments;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;

    /// <summary>
    /// The coupons of the store-order payment contexts (074 ViewModels/Payments).
    /// </summary>
    [Collection("Domain database")]
    public class PaymentContextCouponTests : System.IDisposable
    {
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        public void Dispose()
        {
            ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IUserConfigRepository>().RefreshCache(); // the settings a test saved
            till.Dispose();
        }

        /// <summary>
        /// Paying a changed sale (ChangeOrderPaymentCaculateContext over the store-order context): the
        /// coupons the original sale consumed come preselected, but only the cart's other coupons are
        /// consumed again.
        /// </summary>
        [Fact]
        public void ChangedSaleConsumesOnlyTheCouponsTheOriginalSaleDidNot()
        {
            var original = new PromotionCoupon { Code = "A100" };
            var added = new PromotionCoupon { Code = "B200" };
            var cart = new V_Ticket { TotalAmount = 80m, UsedCoupons = new List<PromotionCoupon> { original, added } };
            var changeInfo = new ChangeOrderInfo(new Ticket { UId = 7001, Sn = "SN7001" }, new List<TicketPayment>(),
                new[] { new ChangeOrderConsumedCouponInfo { CouponCode = "A100", PromotionCoupon = original } });

            var context = new ChangeOrderPaymentCaculateContext(cart, null, null, changeInfo);
            Assert.Equal(new[] { "A100" }, context.SelectedCoupons.Select(o => o.ScanCode));

            Assert.True(context.SetUseCoupons(new[] { new CouponCost { PromotionCoupon = original }, new CouponCost { PromotionCoupon = added } }, out decimal _, out string msg), msg);
            Assert.Equal(new[] { "B200" }, context.UsedCoupons.Select(o => o.PromotionCoupon.Code));
            Assert.Equal(1, context.UseCouponCount);
        }

        /// <summary>
        /// Paying a table with paid held orders merged in: the coupons the held orders kept (with the
        /// discount they gave) join the cart's used coupons once, however often they are listed.
        /// </summary>
        [Fact]
        public void HeldOrdersCouponsJoinTheCartsUsedCouponsOnce()
        {
            var couponJson = PeltaLin.Infrastructure.Data.JsonHelper.ToJson(new PromotionCoupon
            {
                Code = "C300",
                Name = "满100减20",
                UsedCouponDiscountInfo = new PendingOrderPromotionCouponUsedInfo { FaceAmount = 20m, FinaOffsetAmount = 20m }
            });
            var cart = new V_Ticket
            {
                peltalinCouponInfos = new List<PendingOrderCouponCost>
                {
                    new PendingOrderCouponCost { PendingOrderUid = 1, PromotionCouponStr = couponJson },
                    new PendingOrderCouponCost { PendingOrderUid = 2, PromotionCouponStr = couponJson },
                    new PendingOrderCouponCost { PendingOrderUid = 3, PromotionCouponStr = null }
                }
            };

            PaymentContext_ChineseFood.MergePendingOrderCouponCostsToUsedCouponInfoList(cart);

            var used = Assert.Single(cart.UsedCouponInfoList);
            Assert.Equal("C300", used.Coupon.Code);
            Assert.Equal(20m, used.FinaOffsetAmount);
        }

        /// <summary>
        /// Building the sale's lines with the new guider commissions on (StoreOrderPayCompleteProcess): a
        /// guider whose commission was chosen keeps it, one without gets the default commission.
        /// </summary>
        [Fact]
        public void A_guiders_chosen_commission_is_kept_when_the_sale_lines_are_built()
        {
            ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IUserConfigRepository>().SaveUserConfig(new UserConfig { ConfigTypeNumber = (int)UserConfigKeys.UseNewGuider, ConfigValue = "1" });
            var chosen = new NewSchemeCommission { CommissionRuleSourceType = CommissionRuleSourceType.PRODUCT_SELL };
            var cart = new V_Ticket { TotalAmount = 20m };
            cart.Items.Add(new V_TicketItem
            {
                ProductUId = 901, Quantity = 1, Price = 20m, PromotionalMoney = 20m,
                GuiderList = new List<SaleGuider>
                {
                    new SaleGuider { GuiderUid = 1, NewSchemeCommissions = new List<NewSchemeCommission> { chosen } },
                    new SaleGuider { GuiderUid = 2 }
                }
            });

            var line = new StoreOrderPayCompleteProcess().BuildToTicketItems(new Ticket(), new StoreOrderPaymentCaculateContext(cart, null)).Single();

            Assert.Same(chosen, line.saleGuiderList[0].NewSchemeCommissions.Single());
            Assert.Equal(CommissionRuleSourceType.Other, line.saleGuiderList[1].NewSchemeCommissions.Single().CommissionRuleSourceType);
        }
    }
}
