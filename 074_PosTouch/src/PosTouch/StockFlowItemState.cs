namespace PosTouch
{
    /// <summary>
    /// 收货单项目状态
    /// </summary>
    public enum StockFlowItemState
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 与发货单数量不一致
        /// </summary>
        QuantityDifferent = 1,

        /// <summary>
        /// 人工删除
        /// </summary>
        Delete = 2,

        /// <summary>
        /// 人工添加
        /// </summary>
        Add = 3
    }
}
