/*
 * Spreads a meal standard amount over a list of order items by rewriting each item's TotalAmount
 * and Price in place, while the returned result carries only the aggregate figures. Fixed-price
 * items keep their original subtotal. The remaining items share what is left of the standard, in
 * proportion to their original subtotals. All amounts pass through RoundAmount, and the last
 * shareable item takes any rounding remainder, so the shared parts add up to exactly that
 * remainder.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public class MealStandardAllocationItem
    {
        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 原始单价
        /// </summary>
        public decimal OriginalPrice { get; set; }

        /// <summary>
        /// 原始小计
        /// </summary>
        public decimal OriginalTotalAmount { get; set; }

        /// <summary>
        /// 是否定价商品
        /// </summary>
        public bool IsFixedPriceProduct { get; set; }

        /// <summary>
        /// 按套餐标准重新计算后的小计
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 按套餐标准重新计算后的单价
        /// </summary>
        public decimal Price { get; set; }
    }

    public class MealStandardAllocationResult
    {
        /// <summary>
        /// 定价商品的总金额，不参与拆分
        /// </summary>
        public decimal FixedPriceTotalAmount { get; set; }

        /// <summary>
        /// 拆分前的商品总金额
        /// </summary>
        public decimal TotalOriginalAmount { get; set; }

        /// <summary>
        /// 套餐标准金额与原商品总金额的差额
        /// </summary>
        public decimal DifferenceMealStandardAmount { get; set; }
    }

    public static class MealStandardAllocationHelper
    {
        public static MealStandardAllocationResult Allocate(decimal mealStandardAmount, IList<MealStandardAllocationItem> items)
        {
            var result = new MealStandardAllocationResult();
            if (items == null || items.Count == 0)
            {
                return result;
            }

            // Example: standard 100, a fixed item of 20, and shareable items of 30 (qty 3) and 60
            // give TotalOriginalAmount 110, FixedPriceTotalAmount 20 and
            // DifferenceMealStandardAmount -10.
            result.TotalOriginalAmount = items.Sum(t => t.OriginalTotalAmount);
            result.FixedPriceTotalAmount = items
                .Where(t => t.IsFixedPriceProduct)
                .Sum(t => t.OriginalTotalAmount);
            result.DifferenceMealStandardAmount = mealStandardAmount - result.TotalOriginalAmount;

            foreach (var fixedItem in items.Where(t => t.IsFixedPriceProduct))
            {
                fixedItem.TotalAmount = RoundAmount(fixedItem.OriginalTotalAmount);
                fixedItem.Price = GetUnitPrice(fixedItem.TotalAmount, fixedItem.Quantity);
            }

            var dividableItems = items.Where(t => !t.IsFixedPriceProduct).ToList();
            if (dividableItems.Count == 0)
            {
                return result;
            }

            // Fixed items are paid first. If they alone exceed the standard, the shareable items
            // get 0 rather than a negative share.
            var dividableAmount = mealStandardAmount - result.FixedPriceTotalAmount;
            if (dividableAmount < 0)
            {
                dividableAmount = 0;
            }

            var dividableOriginalTotalAmount = dividableItems.Sum(t => t.OriginalTotalAmount);
            // A zero or negative original base would make the proportional division meaningless or
            // divide by zero, so every shareable item is zeroed instead.
            if (dividableOriginalTotalAmount <= 0)
            {
                foreach (var item in dividableItems)
                {
                    item.TotalAmount = 0;
                    item.Price = 0;
                }

                return result;
            }

            decimal allocatedAmount = 0;
            for (var i = 0; i < dividableItems.Count; i++)
            {
                var item = dividableItems[i];
                if (i == dividableItems.Count - 1)
                {
                    // The last item gets whatever is left (80 - 26.67 = 53.33 in the example)
                    // instead of its own rounded share, so rounding drift never makes the parts
                    // differ from dividableAmount.
                    item.TotalAmount = RoundAmount(dividableAmount - allocatedAmount);
                }
                else
                {
                    // Continuing the example: 80 * 30 / 90 = 26.666… is rounded to 26.67, and its
                    // unit price is 26.67 / 3 = 8.89.
                    item.TotalAmount = RoundAmount(dividableAmount * item.OriginalTotalAmount / dividableOriginalTotalAmount);
                    allocatedAmount += item.TotalAmount;
                }

                item.Price = GetUnitPrice(item.TotalAmount, item.Quantity);
            }

            return result;
        }

        /// <summary>
        /// Rounds to at most two decimal places by formatting the value with "0.##" and parsing the
        /// text back.
        /// </summary>
        private static decimal RoundAmount(decimal amount)
        {
            decimal.TryParse(amount.ToString("0.##"), out var roundedAmount);
            return roundedAmount;
        }

        /// <summary>
        /// A quantity of zero or less gives a unit price of 0 instead of dividing by it.
        /// </summary>
        private static decimal GetUnitPrice(decimal totalAmount, decimal quantity)
        {
            if (quantity <= 0)
            {
                return 0;
            }

            return RoundAmount(totalAmount / quantity);
        }
    }
}
