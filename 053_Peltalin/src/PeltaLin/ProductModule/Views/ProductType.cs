namespace PeltaLin.ProductModule.Views
{
    /// <summary>
    /// Kind of item shown in the product grid.
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// 产品.
        /// </summary>
        Product = 0,
        /// <summary>
        /// 打折产品.
        /// </summary>
        PromotionComboGroup = 1,
        /// <summary>
        /// 创建控件项目.
        /// </summary>
        CreateProduct = 2,
    }
}
