namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 退货小票异常状态枚举
    /// </summary>
    public enum ReturnTicketAbnormalStates
    { 
        /// <summary>
        /// 无异常
        /// </summary>
        None,

        /// <summary>
        /// 等待拉取退全部商品小票
        /// </summary>
        WaittingPullOrderRefundTicket,

        /// <summary>
        /// 等待拉取退部分商品小票
        /// </summary>
        WaittingPullReturnPartialProductTicket,

        /// <summary>
        /// 成功拉取退货小票
        /// </summary>
        ResultPullTicketSuccess = -1,

        /// <summary>
        /// 小票拉取次数达到了上限
        /// </summary>
        ResultMaxRetryCountOfPullTicket = -2,

        /// <summary>
        /// 原单小票不存在
        /// </summary>
        ResultTicketNotFound =-3
    }
}
