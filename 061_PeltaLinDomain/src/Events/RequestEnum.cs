namespace PeltaLin.Domain.Events {
    /// <summary>
    /// MultiSelectedProduct is 0 and is what an unset value reads as.
    /// </summary>
    public enum RequestEnum {
        /// <summary>
        /// 多选
        /// </summary>
        MultiSelectedProduct,
        /// <summary>
        /// 颜色尺码
        /// </summary>
        MoreColorSize,
        /// <summary>
        /// 阶梯价格
        /// </summary>
        MultiSpecifications
    }
}
