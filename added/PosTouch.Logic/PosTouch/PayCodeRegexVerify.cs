using System.Text.RegularExpressions;

namespace PosTouch
{
    /// <summary>
    /// Tells a scanned customer payment code from a product barcode: WeChat codes are 18 digits starting
    /// 10 to 15, Alipay codes 16 to 24 digits starting 25 to 30 (the prefixes the payment screen's merged
    /// scan reads, PaymentViewController.CheckThirdPaymentMerge).
    /// </summary>
    internal static class PayCodeRegexVerify
    {
        private static readonly Regex wechat = new Regex("^1[0-5][0-9]{16}$");
        private static readonly Regex alipay = new Regex("^(2[5-9]|30)[0-9]{14,22}$");

        /// <summary>True for an Alipay or WeChat code; payCode is then 11 (Alipay) or 13 (WeChat).</summary>
        internal static bool AlipayOrWechatPayCodeVerify(string code, ref int payCode)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }
            if (wechat.IsMatch(code))
            {
                payCode = PayMethods.WxpayInStore;
                return true;
            }
            if (alipay.IsMatch(code))
            {
                payCode = PayMethods.AlipayInStore;
                return true;
            }
            return false;
        }
    }
}
