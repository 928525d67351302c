namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 订单备注传递策略
    /// </summary>
    public static class OrderRemarkPolicy
    {
        /// <summary>
        /// 确定已支付订单应使用的订单备注
        /// </summary>
        /// <param name="originalRemark">原始订单备注（待付款单上已有的备注）</param>
        /// <param name="paidRemark">支付成功后传回的订单备注</param>
        /// <returns>使用传回备注时返回非空传回备注；paidRemark 为 null 时返回原始订单备注</returns>
        /// <remarks>
        /// :::info 语义
        /// 仅当 paidRemark 为非 null 时才使用传回备注。
        /// 这保证了 null 和空串的区分：
        /// - null：上游未提供备注，使用原始备注
        /// - 空字符串：上游显式清空备注，使用空串
        /// :::
        /// </remarks>
        public static string ResolvePaidRemark(string originalRemark, string paidRemark)
        {
            // Only a null paidRemark falls back to the original remark, so an empty string
            // returned after payment still clears it.
            return paidRemark != null ? paidRemark : originalRemark;
        }

        /// <summary>
        /// 外卖预订单加菜时的订单备注合并策略
        /// </summary>
        /// <param name="existingRemark">目标订单已有的订单备注</param>
        /// <param name="incomingRemark">加菜请求携带的订单备注</param>
        /// <returns>
        /// incomingRemark 不为 null 且不为空白时返回 incomingRemark（后写覆盖先写）；
        /// 否则保持目标订单已有备注
        /// </returns>
        /// <remarks>
        /// :::info 语义
        /// 加菜请求携带 remark 时，以新一次的 remark 为准，因此后写覆盖先写。
        /// 加菜请求未携带 remark 时（null 或空/纯空白），保持目标订单已有备注不受影响。
        /// 与 <see cref="ResolvePaidRemark"/> 不同，这里将空白串也视为未携带（IsNullOrWhiteSpace）。
        /// :::
        /// </remarks>
        public static string ResolveAppendRemark(string existingRemark, string incomingRemark)
        {
            // Whitespace-only input such as "  " keeps the existing remark here, unlike the
            // null-only check used for paid remarks.
            return string.IsNullOrWhiteSpace(incomingRemark) ? existingRemark : incomingRemark;
        }
    }
}
