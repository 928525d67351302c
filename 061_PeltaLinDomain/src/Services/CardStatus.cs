namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Card states. Only NORMAL and DEACTIVATE have fixed values (0 and 1); the rest count up from
    /// 1, so inserting a member shifts every later value.
    /// </summary>
    public enum CardStatus
    {
        /// <summary>
        /// 常态
        /// </summary>
        NORMAL = 0,

        /// <summary>
        /// 停用
        /// </summary>
        DEACTIVATE = 1,

        /// <summary>
        /// 挂失
        /// </summary>
        REPORT_LOST,

        /// <summary>
        /// 未发布
        /// </summary>
        UNRELEASED,

        /// <summary>
        /// 退卡
        /// </summary>
        REFUND_THE_CARD,

        /// <summary>
        /// 换卡
        /// </summary>
        CHANGE_THE_CARD,

        /// <summary>
        /// 过期
        /// </summary>
        EXPIRED,

        /// <summary>
        /// 卡已失效
        /// </summary>
        INVALID,

        /// <summary>
        /// 入库
        /// </summary>
        NOT_STORED,

        /// <summary>
        /// Fallback for a state that does not match any known value.
        /// </summary>
        UNKNOWN
    }
}
