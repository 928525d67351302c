/*
 * Calls DiscountService.calculateDiscount directly on hand-built DiscountContexts and checks each
 * item's DiscountComposites, the amount left to pay, and the groups and displays. The cases cover
 * spreading a whole-order rate with rounding, lines kept out of that rate, manual rate, price and
 * amount changes on lines with add-ons, a gift line, and baskets where nothing comes off. The
 * calculation writes its results onto the basket items, so the asserts read both the items and the
 * returned DiscountResult.
 */
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Checkout
{
    using cn.dalrerio.peltalin.checkout.discount;
    using cn.dalrerio.peltalin.checkout.vo;

    /// <summary>
    /// The checkout's discount engine (DiscountService over a DiscountContext, as
    /// CheckoutRequestModel builds it: basket of NormalBasketItems, EntireDiscount from
    /// RequestOrderDiscount). CheckoutService itself is not built yet (see the checkout report).
    /// </summary>
    public class DiscountServiceTests
    {
        private static NormalBasketItem Item(long productUid, decimal price, decimal quantity)
        {
            // BatchUid reuses the product uid, so each item has its own batch.
            return new NormalBasketItem { ProductUid = productUid, BatchUid = productUid, SellPrice = price, Quantity = quantity };
        }

        private static DiscountContext Context(decimal entireDiscount, params BasketItem[] items)
        {
            // EntireDiscount is a percentage, so 100 means full price.
            var context = new DiscountContext { SessionId = 1, EntireDiscount = entireDiscount };
            context.Basket.BasketItems.AddRange(items);
            return context;
        }

        [Fact]
        public void WholeOrderDiscountSpreadsRoundedSharesWithTheRemainderOnTheFirstItem()
        {
            // 3.04 at 85 leaves 2.58 to pay, so 0.46 off: the second line's own share is
            // 2.03 - 1.73 = 0.30, the first takes the rest (0.16, not its own 0.15)
            var first = Item(1, 1.01M, 1);
            var second = Item(2, 2.03M, 1);

            DiscountResult result = DiscountService.Instance.calculateDiscount(Context(85M, first, second));

            Assert.Equal(0.16M, first.DiscountComposites.Single().DiscountMoney);
            Assert.Equal(0.30M, second.DiscountComposites.Single().DiscountMoney);
            Assert.Equal(DiscountType.ENTIRE_DISCOUNT, first.DiscountComposites.Single().DiscountType);
            Assert.Equal(2.58M, result.TotalAmountWithoutPassDiscount);
            var group = result.DiscountCompositeGroups.Single();
            // The whole-order discount forms a single group, used once. The displayor adds it up
            // across both lines to 0.46.
            Assert.Equal(1, group.UseCount);
            Assert.Equal(0.46M, DiscountDisplayor.Instance.getDisplays(result.DiscountContext, result).Single().DiscountMoney);
        }

        [Fact]
        public void LinesLeftOutOfTheWholeOrderDiscountKeepTheirPrice()
        {
            // ManualRecoveryPrice and DisableEntireDiscount each keep a line out of the
            // whole-order rate, so neither line gets a composite.
            var restored = Item(1, 10M, 1);
            restored.ManualRecoveryPrice = true;
            var excluded = Item(2, 10M, 1);
            excluded.DisableEntireDiscount = true;
            var discounted = Item(3, 10M, 2);

            // The two kept lines stay at 10 each. The third line is 2 x 10 = 20, and 50 % of it
            // takes 10 off, so 10 + 10 + 10 = 30 is left to pay.
            DiscountResult result = DiscountService.Instance.calculateDiscount(Context(50M, restored, excluded, discounted));

            Assert.Empty(restored.DiscountComposites);
            Assert.Empty(excluded.DiscountComposites);
            Assert.Equal(10M, discounted.DiscountComposites.Single().DiscountMoney);
            Assert.Equal(30M, result.TotalAmountWithoutPassDiscount);
        }

        private static NormalBasketItem WithAddOns(long productUid)
        {
            // 10 x 2, an add-on that takes discounts (2.00) and one that does not (2.00)
            var item = Item(productUid, 10M, 2);
            item.addAdditionalPriceItems("1", 0, 1M, true, 2, false);
            item.addAdditionalPriceItems("2", 0, 1M, false, 2, false);
            return item;
        }

        [Fact]
        public void ManualRateAmountAndPriceEachChangeTheirOwnPartOfTheLine()
        {
            var rate = WithAddOns(1);
            rate.ManualDiscount = 50;     // (20 + 2) x 50% + 2
            var price = WithAddOns(2);
            price.ManualPrice = 8;        // 8 x 2, add-ons as they are
            price.ManualDiscount = 100;
            var amount = WithAddOns(3);
            amount.ManualAmount = 15;     // the whole line, the rate beside it is only derived
            amount.ManualDiscount = 45.45M;
            var unset = WithAddOns(4);    // a cart line holds 0 until a rate is set
            unset.ManualDiscount = 0;

            DiscountResult result = DiscountService.Instance.calculateDiscount(Context(100M, rate, price, amount, unset));

            Assert.Equal(13M, rate.getTotalMoney());
            // 8 x 2 = 16, plus both add-ons at 2 + 2, gives 20; a ManualDiscount of 100 leaves
            // that unchanged.
            Assert.Equal(20M, price.getTotalMoney());
            Assert.Equal(15M, amount.getTotalMoney());
            // A rate of 0 counts as unset, so this line keeps its full 24 and gets no composite.
            Assert.Empty(unset.DiscountComposites);
            Assert.Equal(DiscountType.ITEM_MANUAL_DISCOUNT, rate.DiscountComposites.Single().DiscountType);
            // 13 + 20 + 15 + 24 = 72. Full price for the four lines is 4 x 24 = 96, and the single
            // display sums the 24 taken off.
            Assert.Equal(72M, result.TotalAmountWithoutPassDiscount);
            Assert.Equal(24M, DiscountDisplayor.Instance.getDisplays(result.DiscountContext, result).Single().DiscountMoney);
        }

        [Fact]
        public void WholeOrderDiscountTakesItsShareFromWhatTheManualChangeLeaves()
        {
            var rated = Item(1, 10M, 1);
            rated.ManualDiscount = 80;
            var gift = Item(2, 10M, 1);
            gift.ManualGift = true;       // the gift button leaves an earlier amount on the line
            gift.ManualAmount = 7;
            var restored = Item(3, 10M, 1);
            restored.ManualRecoveryPrice = true;
            restored.ManualDiscount = 80;

            DiscountResult result = DiscountService.Instance.calculateDiscount(Context(50M, rated, gift, restored));

            // The manual composite comes first and the whole-order one second: 10 at 80 % is 8,
            // and 50 % of that 8 leaves 4.
            Assert.Equal(new[] { DiscountType.ITEM_MANUAL_DISCOUNT, DiscountType.ENTIRE_DISCOUNT }, rated.DiscountComposites.Select(o => o.DiscountType).ToArray());
            Assert.Equal(4M, rated.getTotalMoney());
            Assert.Equal(DiscountType.ITEM_MANUAL_GIFT, gift.DiscountComposites.Single().DiscountType);
            // The gift is worth 0 and takes no whole-order share; the 7 left by ManualAmount plays
            // no part.
            Assert.Equal(0M, gift.getTotalMoney());
            // ManualRecoveryPrice outweighs the 80 set beside it and also keeps the line out of
            // the 50, so the line stays at 10, and 4 + 0 + 10 = 14.
            Assert.Empty(restored.DiscountComposites);
            Assert.Equal(14M, result.TotalAmountWithoutPassDiscount);
        }

        [Fact]
        public void FullPriceOrEmptyBasketGivesNoDiscountGroup()
        {
            var item = Item(1, 10M, 1);

            // A rate of 100 takes nothing off and creates no group. An empty basket gives a total
            // of 0 and does not throw.
            DiscountResult fullPrice = DiscountService.Instance.calculateDiscount(Context(100M, item));
            DiscountResult empty = DiscountService.Instance.calculateDiscount(Context(85M));

            Assert.Empty(fullPrice.DiscountCompositeGroups);
            Assert.Equal(10M, fullPrice.TotalAmountWithoutPassDiscount);
            Assert.Empty(empty.DiscountCompositeGroups);
            Assert.Equal(0M, empty.TotalAmountWithoutPassDiscount);
        }
    }
}
