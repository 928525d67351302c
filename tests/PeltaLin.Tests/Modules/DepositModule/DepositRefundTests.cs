/*
 * Checks how DepositRefundCalculateContext splits a refund over a deposit's ledger: top-up entries
 * are drawn on in ledger order, and RefundAmount comes out negative.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.DepositModule.ViewModels;
using PeltaLin.Domain.Objects;
using Xunit;

namespace PeltaLin.Tests.Modules.DepositModule
{
    public class DepositRefundTests
    {
        /// <summary>
        /// Builds a deposit with top-ups of 200 by payment code 1 and 150 by code 2 around an 80
        /// spend, so only the totals vary per test.
        /// </summary>
        static DepositPage Deposit(decimal total, decimal balance) => new DepositPage
        {
            totalAmount = total,
            balance = balance,
            changeList = new List<DepositLog>
            {
                new DepositLog { type = 1, amount = 200m, paymentCode = 1 },
                new DepositLog { type = 2, amount = 80m, paymentCode = 1 }, // a spend is no refund source
                new DepositLog { type = 1, amount = 150m, paymentCode = 2 },
            }
        };

        [Fact]
        public void Refund_is_spread_over_the_top_ups_in_ledger_order()
        {
            var context = new DepositRefundCalculateContext(Deposit(350m, 350m), 300m);

            Assert.Equal(-300m, context.RefundAmount);
            // Traced: 300 takes all 200 from the first top-up and the remaining 100 from the
            // second.
            Assert.Equal(new[] { (1, 200m), (2, 100m) }, context.GetOrderPayments().Select(o => (o.PaymentCode, o.PayAmount)));
            Assert.Equal(PaymentRefundMode.Auto, context.PaymentRefundMode);
        }

        [Fact]
        public void Without_an_amount_the_whole_balance_of_a_spent_deposit_is_refunded_manually()
        {
            var context = new DepositRefundCalculateContext(Deposit(350m, 270m), null);

            Assert.Equal(-270m, context.RefundAmount);
            // Traced: with no amount the 270 balance is refunded, 200 from the first top-up and 70
            // from the second.
            Assert.Equal(new[] { 200m, 70m }, context.GetOrderPayments().Select(o => o.PayAmount));
            Assert.Equal(PaymentRefundMode.Manual, context.PaymentRefundMode);
        }
    }
}
