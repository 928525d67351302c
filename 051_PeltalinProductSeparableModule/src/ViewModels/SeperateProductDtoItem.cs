namespace Peltalin.ProductSeparableModule.ViewModels
{
    /// <summary>
    /// DTOITEM
    /// </summary>
    class SeperateProductDtoItem
    {
        /// <summary>
        /// One finished product produced by the split, with its unit and cost.
        /// </summary>
        public long finishedProductUid { get; set; }

        public long productUnitUid { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal quantity { get; set; }

        /// <summary>
        /// 平均采购价
        /// </summary>
        public decimal buyPrice { get; set; }

        /// <summary>
        /// 总采购价
        /// </summary>
        public decimal totalBuyPrice { get; set; }

        /// <summary>
        /// 参与均价计算
        /// </summary>
        public int joinBuyPriceCalculate { get; set; }
    }
}
