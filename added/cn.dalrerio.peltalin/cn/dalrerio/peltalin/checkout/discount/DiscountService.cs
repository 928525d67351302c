using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.discount.rule;
using cn.dalrerio.peltalin.checkout.util;
using cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// Runs the discount rules over a context's basket and works out the order totals. The rules
    /// held are the cashier's line changes (ManualDiscountRule) and, on the money they leave, the
    /// whole-order discount (EntireDiscountRule); other promotion kinds are held in no part, so
    /// none is run.
    /// </summary>
    public class DiscountService
    {
        public static readonly DiscountService Instance = new DiscountService();

        private readonly IList<DiscountRule> rules = new List<DiscountRule>
        {
            new ManualDiscountRule(),
            new EntireDiscountRule()
        };

        /// <summary>
        /// Takes any earlier discounts off the basket items, runs each rule in turn and returns the
        /// result. A calculation stopped through DiscountController ends with StopCalculateException.
        /// </summary>
        public DiscountResult calculateDiscount(DiscountContext context)
        {
            context.IsStopCalculate = false;
            DiscountController.Instance.start(context);
            DiscountResult result = new DiscountResult(context);
            foreach (BasketItem basketItem in result.DiscountBasketItems)
            {
                basketItem.clearDiscountComposites();
            }
            foreach (DiscountRule rule in rules)
            {
                checkStop(context);
                rule.calculate(context, result);
            }
            checkStop(context);
            calculateTotals(context, result);
            return result;
        }

        private static void checkStop(DiscountContext context)
        {
            if (context.IsStopCalculate)
            {
                throw new StopCalculateException(context.SessionId);
            }
        }

        /// <summary>
        /// Service fee: ServiceFeeRate percent of the basket money after discounts. Tax: the lines'
        /// tax; only tax not held in the sell prices is added to the order. Rounding: the fixed
        /// RoundingMoney when one is given.
        /// </summary>
        private static void calculateTotals(DiscountContext context, DiscountResult result)
        {
            List<BasketItem> items = result.DiscountBasketItems;
            decimal basketMoney = items.Sum(o => o.getTotalMoney());
            List<NormalBasketItem> normalItems = items.OfType<NormalBasketItem>().ToList();
            result.TaxFee = normalItems.Sum(o => o.getTotalTaxMoney());
            decimal taxOnTop = normalItems.Where(o => !o.SellPriceContainsTaxFee).Sum(o => o.getTotalTaxMoney());
            result.ServiceFee = (context.ServiceFeeRate ?? 0M) > 0M ? NumberUtil.getMoneyAfterRound(basketMoney * context.ServiceFeeRate / 100M) : 0M;
            result.Rounding = context.RoundingMoney ?? 0M;
            result.TotalAmountWithoutPassDiscount = basketMoney + result.PassProductDiscountTotalAmountWithTax + result.ServiceFee + taxOnTop + result.Rounding;
        }
    }
}
