using PeltaLin.CustomerModule.CustomerRecharge;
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

            Assert.Equal(0m, payment.OrderAmount);
            Assert.Equal(-30m, payment.RefundAmount);

            Assert.False(payment.SetOrderDiscount(90m, out _, out var msg));
            Assert.StartsWith("购买礼品包", msg);
        }
    }
}
