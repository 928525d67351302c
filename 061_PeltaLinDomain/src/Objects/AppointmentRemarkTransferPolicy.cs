namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约单备注传递策略
    /// </summary>
    /// <remarks>
    /// :::info 背景
    /// 预约单备注默认会原样传到生成的挂单上的 OrderRemark。
    /// 参数「预约单备注传递到订单备注」取值为 "0" 时，预约单备注不传递到订单备注；
    /// 其他取值保持现有行为。
    /// :::
    /// </remarks>
    public static class AppointmentRemarkTransferPolicy
    {
        /// <summary>
        /// 解析生成挂单时应使用的订单备注
        /// </summary>
        /// <param name="sourceType">待付款单来源类型</param>
        /// <param name="configValue">参数「预约单备注传递到订单备注」的取值</param>
        /// <param name="remark">预约单备注</param>
        /// <returns>
        /// - 非预约单来源：返回 <paramref name="remark"/>，行为不变；
        /// - 预约单来源且配置为 "0"：返回空串，订单备注不携带预约单备注；
        /// - 其他配置值：返回 <paramref name="remark"/>，保持现有行为。
        /// </returns>
        public static string ResolveOrderRemark(PendingOrderSourceType sourceType, string configValue, string remark)
        {
            // Only the exact string "0" suppresses the remark. Null, an empty string or any other
            // value keeps it, and other source types always keep it.
            if (sourceType == PendingOrderSourceType.Appointment &&
                configValue == "0")
            {
                return string.Empty;
            }
            return remark;
        }
    }
}
