/*
 * Carries one finished-product line: product and unit uids, quantity, buy prices, an integer
 * joinBuyPriceCalculate value and an optional fixed weight.
 */
using System;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    internal class SeperateProductDtoItem
    {
        public long finishedProductUid { get; set; }

        public long productUnitUid { get; set; }
        public decimal quantity { get; set; }

        public decimal buyPrice { get; set; }
        public decimal totalBuyPrice { get; set; }

        public int joinBuyPriceCalculate { get; set; }

        /// <summary>
        /// Nullable, so a line can omit the fixed weight.
        /// </summary>
        public Decimal? fixedWeight { get; set; }
    }
}
