/*
 * Tests that promotion rule names reach a payment's discount and the receipt's discount detail,
 * over a fresh till database seeded with two rules. Rule 31 is an enabled payment-method rule, and
 * rule 32 is a combo rule that is disabled. CardDiscount builds a stored-value card payment of 100
 * whose context is a RealProxy order exposing only the products sent to the payment platform. Each
 * test then checks which name, amount and rule uid the resulting discount carries. A rule uid that
 * has no row falls back to the payment's or the discount type's own label.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.PaymentModule.Implementations;

    /// <summary>IPromotionRuleRepository as ObjectInitializer maps it, over a till posDB holding synced
    /// promotion rules: the payment's surcharge/discount and the receipt's discount detail take the rule names.</summary>
    [Collection("Domain database")]
    public class PromotionRuleRepositoryTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID-named directory per test instance keeps each test's posDB separate.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "promotion-rule-" + Guid.NewGuid().ToString("N"));

        public PromotionRuleRepositoryTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Rule 32 has enable 0; the receipt test shows that it still supplies the name of
                // its discount.
                connection.ExecuteNonQuery("INSERT INTO promotionRule(uId, name, type, forCustomer, enable) VALUES(31, 'Card day 10% off', 'PromotionPaymethod', 0, 1), (32, 'Member combo', 'PromotionCombo', 1, 0)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        // The payment page's order, as the payment reads it: only the products sent to the platform.
        private class Order : RealProxy
        {
            /// <summary>
            /// The proxy claims the IPaymentCaculateContext interface, so the cast of
            /// GetTransparentProxy() succeeds.
            /// </summary>
            public Order() : base(typeof(IPaymentCaculateContext)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Only the ProductsForPaymentPlatform getter answers, with one product (barcode
                // T1, quantity 1); any other member read through the proxy gets null.
                object value = call.MethodName == "get_ProductsForPaymentPlatform" ? new List<PaymentProduct> { new PaymentProduct { barcode = "T1", quantity = 1 } } : null;
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }

        private static TicketPaymentDiscount CardDiscount(long? ruleUid)
        {
            // An additional rate price of -10 on a payment of 100 comes out as a discount amount
            // of 10, carrying the given rule uid.
            var card = new StoreValueCardPayment { Entrance = PaymentEntrance.POS, AdditionalRatePrice = -10m, AdditionalPromotionRuleUid = ruleUid };
            card.CurrentContext = (IPaymentCaculateContext)new Order().GetTransparentProxy();
            card.PayAmount = 100m;
            // Single() requires the card payment to produce exactly one discount.
            return card.GetPaymentDiscounts().Single();
        }

        [Fact]
        public void PaymentDiscount_IsNamedByItsPromotionRule_OrByThePaymentWhenTheRuleIsUnknown()
        {
            var named = CardDiscount(31);
            Assert.Equal("Card day 10% off", named.discountName);
            Assert.Equal(10m, named.discountAmount);
            Assert.Equal(31L, named.discountRuleUid);

            // No rule has uid 99, so the name falls back to the payment's own label.
            Assert.Equal("储值卡折扣", CardDiscount(99).discountName);
        }

        [Fact]
        public void ReceiptDiscountDetail_SumsByRuleName_ADisabledRuleStillNamesItsDiscount()
        {
            // Builds a ticket item with a quantity and its discount details.
            TicketItem Item(decimal qty, params TicketItemDiscountDetail[] details) => new TicketItem { Quantity = qty, discountDetails = details.ToList() };
            // Worked example: the first item, quantity 2, gives 1.5 × 2 = 3.0 for rule 32, and the
            // second item adds a total of 2, making 5.0 under "Member combo". Rule 77 has no row,
            // so its 4 shows under the combo type's label.
            var items = new[]
            {
                Item(2, new TicketItemDiscountDetail { discountType = "PROMOTION_COMBO", discountRuleUid = 32, discountAmount = 1.5m }),
                Item(1, new TicketItemDiscountDetail { discountType = "PROMOTION_COMBO", discountRuleUid = 32, discountTotalAmount = 2m },
                        new TicketItemDiscountDetail { discountType = "PROMOTION_COMBO", discountRuleUid = 77, discountTotalAmount = 4m }),
            };

            // The leading two spaces and the full-width colon are part of the expected text; 5.0
            // keeps the scale that decimal multiplication gave it.
            Assert.Equal("  折扣：Member combo(5.0),促销-套餐(4)", DiscountDetail.GetDiscountDetail(items));
        }
    }
}
