namespace PeltaLin.Domain.Events {
    /// <summary>
    /// Default is 0; ChangePrice is 1 and selects the remark for a changed price.
    /// </summary>
    public enum RequestRemarkEditorType {
        /// <summary>
        /// 默认
        /// </summary>
        Default,
        /// <summary>
        /// 改价订单备注
        /// </summary>
        ChangePrice
    }
}
