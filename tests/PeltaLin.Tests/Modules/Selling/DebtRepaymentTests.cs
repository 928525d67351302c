/*
 * Checks how a repayment's payment context turns discounts, reductions and a changed amount into
 * the payable amount of a charge order whose used part is less than its order amount.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.TicketChargeModule.Models;
using Xunit;

namespace PeltaLin.Tests.Modules.Selling
{
    public class DebtRepaymentTests
    {
        [Fact]
        public void A_repayment_discount_or_reduction_applies_only_to_the_debt_used()
        {
            // 120 to repay, 100 of it used on account: the other 20 is never discounted.
            var context = new ChargeOrderPaymentContext(new ChargeOrder { OrderAmount = 120m, UsedAmount = 100m });

            // 90 applied to the 100 used deducts 10, so 120 − 10 = 110 is payable.
            Assert.True(context.SetOrderDiscount(90m, out decimal deduction, out _));
            Assert.Equal(10m, deduction);
            Assert.Equal(110m, context.PayableAmount);

            // 101 is more than the 100 used and is refused with a message; after 15 is accepted,
            // 105 = 120 − 15 shows the earlier 10 off no longer counts.
            Assert.False(context.SetReductionAmount(101m, out string msg));
            Assert.NotEmpty(msg);
            Assert.True(context.SetReductionAmount(15m, out msg));
            Assert.Equal(105m, context.PayableAmount);
        }

        [Fact]
        public void Clearing_a_changed_repayment_amount_makes_the_whole_debt_payable_again()
        {
            var context = new ChargeOrderPaymentContext(new ChargeOrder { OrderAmount = 120m, UsedAmount = 100m, OriginalAmount = 120m });

            Assert.True(context.SetRequestOrderAmount(80m, out _));
            Assert.Equal(80m, context.PayableAmount);
            // Null clears the 80 set above, and the full 120 is payable again.
            Assert.True(context.SetRequestOrderAmount(null, out _));
            Assert.Equal(120m, context.PayableAmount);
        }
    }
}
