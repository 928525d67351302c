namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 使用买单请求对象
    /// </summary>
    public class UseMaiDanOrderRequestModel: BaseApiModel
    {
        /// <summary>
        /// 操作使用的会员ICQ
        /// </summary>
        public long useUid { get; set; }

        /// <summary>
        /// 该买单对应的订单Uid
        /// </summary>
        public string localOrderNo { get; set; }

        /// <summary>
        /// 实际使用买单的会员Uid
        /// </summary>
        public long useCustomerUid { get; set; }

        /// <summary>
        /// 实际出票的会员Uid
        /// </summary>
        public long usedByTicketUid { get; set; }
    }
}
