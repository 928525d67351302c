/*
 * Gates ordering by coupon scan. When isLorroDor is true it returns false and puts
 * LorroDorNotSupportedMessage in message. Otherwise it returns true and leaves message as an empty
 * string.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 中餐券扫码点餐业务边界。
    /// 券扫码下单不等同于本机添加产品，不能复用数量/重量校验等统一开关。
    /// </summary>
    public static class ChineseFoodCouponScanPolicy
    {
        public const string LorroDorNotSupportedMessage = "联台桌台暂不支持券扫码下单功能";

        /// <summary>
        /// 是否允许券扫码下单。
        /// </summary>
        public static bool CanScanCoupon(bool isQuickOrder, bool isLorroDor, out string message)
        {
            message = string.Empty;
            if (isLorroDor)
            {
                message = LorroDorNotSupportedMessage;
                return false;
            }

            return true;
        }
    }
}
