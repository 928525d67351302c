/*
 * Tests RechargePayment, the payment context used for recharge and gift-package orders. Each test
 * builds a fresh RechargePayment from a RechargeOrder and a PaymentEntrance, so no state is shared
 * between tests. The tests check three things: a requested amount replaces the order amount,
 * coupons and discounts are refused with a message that starts with the entrance's title, and a
 * negative order amount is carried as a refund.
 */
using PeltaLin.CustomerModule.CustomerRecharge;
using System.Linq;
using PeltaLin.Domain.Objects;
using Xunit;

namespace PeltaLin.Tests.Modules.Members
{
    public class RechargePaymentTests
    {
        [Fact]
        public void Recharge_RequestedAmountIsPayable_AndCouponsAreRefused()
        {
            var payment = new RechargePayment(new RechargeOrder { OrderUid = 3, OrderSN = "R3", OrderAmount = 100m }, PaymentEntrance.Recharge);

            Assert.True(payment.SetRequestOrderAmount(80m, out _));
            Assert.Equal(80m, payment.PayableAmount);
            Assert.Equal(80m, payment.OrderAmount);

            Assert.False(payment.SetUseCoupons(null, out var discount, out var msg));
            Assert.Equal(0m, discount);
            Assert.StartsWith("充值", msg);
        }

        [Fact]
        public void NegativeAmount_IsARefund_AndGiftPackageNamesItsTitle()
        {
            var payment = new RechargePayment(new RechargeOrder { OrderAmount = -30m }, PaymentEntrance.BuyGiftPackagePayment);

            // A negative order amount is expected to leave OrderAmount at 0 and keep the signed
            // -30 as RefundAmount.
            Assert.Equal(0m, payment.OrderAmount);
            Assert.Equal(-30m, payment.RefundAmount);

            Assert.False(payment.SetOrderDiscount(90m, out _, out var msg));
            Assert.StartsWith("购买礼品包", msg);
        }

        [Fact]
        public void PrepaidCards_ShareTheRechargeInListOrder()
        {
            var payment = new RechargePayment(new RechargeOrder { OrderAmount = 100m }, PaymentEntrance.Recharge);
            payment.InitOrderInfo(out _);
            var cards = new[]
            {
                new PrepaidCardDto { UId = 1, Balance = 50m },
                new PrepaidCardDto { UId = 2, Balance = 80m, UseAmount = 30m },
                new PrepaidCardDto { UId = 3, Balance = 50m },
                new PrepaidCardDto { UId = 4, Balance = 10m }
            };

            Assert.True(payment.GetCanUsePrepaidCard(null, cards, out var costs, out _));
            // Card 1 pays its full balance of 50, leaving 50 owed. Card 2 is capped by its
            // UseAmount of 30 though its balance is 80, leaving 20. Card 3 pays that 20 and card 4
            // gets 0.
            Assert.Equal(new[] { 50m, 30m, 20m, 0m }, costs.Select(o => o.amount));
        }
    }
}
