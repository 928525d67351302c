using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// 预订结账支付方式展示名规范化：将网单转预订单的特殊支付方式（PayMethodCode = -6466）
    /// 统一显示为"网单转预订单"。
    /// </summary>
    internal static class AppointmentPaymentDisplayHelper
    {
        /// <summary>
        /// 网单转预订单特殊支付方式编码。
        /// </summary>
        public const int WebOrderToAppointmentPayMethodCode = -6466;

        /// <summary>
        /// 网单转预订单展示名称。
        /// </summary>
        public const string WebOrderToAppointmentPayMethodName = "网单转预订单";

        /// <summary>
        /// 基于预订支付信息计算最终展示的支付方式名称。
        /// 规则优先级：网单转预订单编码 → PayMethodName → 配置显示名(configuredPayName) → 传入的默认名称。
        /// 当 payment 为 null 时，直接返回默认名称。
        /// </summary>
        /// <param name="payment">预订支付信息，可为 null。</param>
        /// <param name="configuredPayName">由外部查询得到的支付方式配置显示名称。</param>
        /// <param name="fallbackName">兜底名称，如"其它"。</param>
        /// <returns>最终展示名称；若 payment 为 null，或 PayMethodName 与 configuredPayName 均为空，则返回 fallbackName。</returns>
        public static string GetPaymentName(AppointmentPayment payment, string configuredPayName, string fallbackName)
        {
            // A null payment carries no code or name, so only the fallback can be shown.
            if (payment == null)
            {
                return fallbackName;
            }

            return GetPaymentName(payment.payMethod, payment.payMethodName, configuredPayName, fallbackName);
        }

        /// <summary>
        /// 基于预订所需的最小支付字段计算最终展示的支付方式名称。
        /// 规则优先级：网单转预订单编码 → PayMethodName → 配置显示名(configuredPayName) → 传入的默认名称。
        /// </summary>
        public static string GetPaymentName(int payMethodCode, string payMethodName, string configuredPayName, string fallbackName)
        {
            // The special code wins over any stored name, so a web order turned into a reservation
            // always shows the same label whatever name was saved with it.
            if (payMethodCode == WebOrderToAppointmentPayMethodCode)
            {
                return WebOrderToAppointmentPayMethodName;
            }

            // Whitespace-only names count as missing and fall through to the configured name, then
            // to the fallback; the fallback itself may be null or empty.
            if (!string.IsNullOrWhiteSpace(payMethodName))
            {
                return payMethodName;
            }

            if (!string.IsNullOrWhiteSpace(configuredPayName))
            {
                return configuredPayName;
            }

            return fallbackName;
        }
    }
}
