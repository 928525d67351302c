namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Read from the sourceType column of the table status; the existing values must keep their
    /// numbers.
    /// </summary>
    public enum PendingOrderSourceType
    {
        Normal = 0,
        /// <summary>
        /// 用于POS点餐机自助点餐扫码生成台桌
        /// </summary>
        SelfServiceOrder = 1,
        /// <summary>
        /// 预约单
        /// </summary>
        Appointment = 2,
        /// <summary>
        /// POS点餐机自助点餐预付单默认开一个PrePay台桌
        /// </summary>
        SelfServicePrePayOrder = 3,
        /// <summary>
        /// 网络订单
        /// </summary>
        WebOrder = 4,
        /// <summary>
        /// 冰湾网络订单
        /// </summary>
        BingWanWebOrder = 5,
        /// <summary>
        /// 联盟订单（来源单号为网店订单号）
        /// </summary>
        Alliance = 6,
        /// <summary>
        /// 呼叫中心订单（来源单号可为逗号分隔的多个单号）
        /// </summary>
        Callcenter = 7
    }

}
