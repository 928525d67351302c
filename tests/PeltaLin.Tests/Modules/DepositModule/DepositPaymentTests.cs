/*
 * Checks DepositPayment: a requested amount changes PayableAmount while GetOriginalAmount keeps
 * the deposit order's amount, and coupons are refused with a zero discount and an explanatory
 * message.
 */
using PeltaLin.DepositModule.Payments;
using Xunit;

namespace PeltaLin.Tests.Modules.DepositModule
{
    public class DepositPaymentTests
    {
        [Fact]
        public void RequestedAmount_BecomesPayable_WhileOriginalStaysTheDeposit()
        {
            var payment = new DepositPayment(new DepositOrder { OrderUid = 7, OrderSN = "D7", OrderAmount = 100m });

            // Traced: a 100 deposit asked for 50 gives payable 50 and original 100.
            Assert.True(payment.SetRequestOrderAmount(50m, out _));

            Assert.Equal(50m, payment.PayableAmount);
            Assert.Equal(100m, payment.GetOriginalAmount());
        }

        [Fact]
        public void Deposit_RefusesCoupons()
        {
            var payment = new DepositPayment(new DepositOrder { OrderAmount = 100m });

            Assert.False(payment.SetUseCoupons(null, out var discount, out var msg));
            Assert.Equal(0m, discount);
            Assert.Contains("不支持使用优惠券", msg);
        }
    }
}
