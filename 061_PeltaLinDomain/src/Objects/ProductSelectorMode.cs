namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The two AI selector modes are 1 and 3, separated by the search mode at 2.
    /// </summary>
    public enum ProductSelectorMode
    {
        /// <summary>
        /// 品类、商品列表
        /// </summary>
        ProductCategroySelector = 0,

        /// <summary>
        /// AI扫盘
        /// </summary>
        AIScanProductSelector = 1,

        /// <summary>
        /// 搜索商品
        /// </summary>
        SearchProductSelector = 2,

        /// <summary>
        /// AI扫描匹配相近商品指引列表
        /// </summary>
        AIScanSearchProductSelector = 3,

        // Member the shoppingcart module (052) names: the plain category selector.
        Standard = ProductCategroySelector,
        // The selector that lists the products without stock first (the goods-received screen (053) starts on it in the agricultural edition); main's largest 3 + 61 (s7inventory).
        NoStockProductPriority = 64,
    }
}
