namespace PeltaLin.Domain.Objects {
    /// <summary>
    /// None is 0, the default when AI is not in use.
    /// </summary>
    public enum AIProductDataType {
        /// <summary>
        /// 默认值，未使用AI开启会带入该参数
        /// </summary>
        None,
        /// <summary>
        /// 零售AIShop
        /// </summary>
        RetailDarkFreshAi,
        /// <summary>
        /// 进销存AI盘点
        /// </summary>
        InventoryAI,
        // Members the product module's AI selectors name (053).
        FreshAIProductByFactoryOBM,
        IVVI,
        FreshCategory
    }
}
