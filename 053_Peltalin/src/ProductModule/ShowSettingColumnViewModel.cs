namespace PeltaLin.ProductModule
{
    /// <summary>
    /// Each flag set to true hides the matching product column. All flags default to false, so
    /// every column shows until one is set.
    /// </summary>
    public class ShowSettingColumnViewModel
    {
        /// <summary>
        /// 隐藏产品的图片
        /// </summary>
        public bool IsHideProductImage { get; set; }
        
        /// <summary>
        /// 隐藏产品的条码
        /// </summary>
        public bool IsHideBarcode { get; set; }

        /// <summary>
        /// 隐藏产品的属性4
        /// </summary>
        public bool IsHideAttr4 { get; set; }

        /// <summary>
        /// 隐藏产品的属性6
        /// </summary>
        public bool IsHideAttr6 { get; set; }

        /// <summary>
        /// 隐藏产品的属性1
        /// </summary>
        public bool IsHideAttr1 { get; set; }

        /// <summary>
        /// 是否隐藏产品属性2
        /// </summary>
        public bool IsHideAttr2 { get; set; }

        /// <summary>
        /// 隐藏产品的售价
        /// </summary>
        public bool IsHidePrice { get; set; }

        /// <summary>
        /// 隐藏产品的库存
        /// </summary>
        public bool IsHideStock { get; set; }

        /// <summary>
        /// 隐藏产品的库位
        /// </summary>
        public bool IsHideStockPosition { get; set; }

        /// <summary>
        /// 隐藏产品的押金份数
        /// </summary>
        public bool IsHideDepositCount { get; set; }
    }
}
