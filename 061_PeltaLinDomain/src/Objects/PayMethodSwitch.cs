/*
 * Describes one cloud-configured payment method switch. It derives display names, channel and scan
 * mode from its numeric PayMethodCode and dotted PayMethod string. PayName tries ShowName first,
 * then fixed localized names for certain codes and types, then a segment of PayMethod.
 * GetThirdPayMode checks a mode given to the constructor first, then code lists, then the string's
 * suffix. Several members call string methods on PayMethod, so they need it to be non-null.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 云端支付方式开关项
    /// </summary>
    [System.Serializable]
    public class PayMethodSwitch
    {
        /// <summary>
        /// Set only by the mode constructor; when present, it overrides every code and suffix rule
        /// in GetThirdPayMode.
        /// </summary>
        private ThirdPayMode? initThirdPayMode;
        /// <summary>
        /// GetThirdPayMode checks these code lists before any suffix, so a listed code wins over a
        /// conflicting PayMethod suffix.
        /// </summary>
        private int[] clientscanposPays = new int[] { 14, 15, 16 };
        private int[] posscanclientPays = new int[] { 11, 12, 13, 25 };
        private int[] webpays = new int[] { 17, 18 };
        /// <summary>
        /// Backing value for PayChannel, returned only for codes outside the getter's fixed
        /// mapping.
        /// </summary>
        private PayChannel payChannel = PayChannel.None;

        public PayMethodSwitch()
        {
            // ThirdPay by default, so PayName goes through its code switch unless the type is
            // changed.
            PayMethodType = PayMethodType.ThirdPay;
        }

        public PayMethodSwitch(ThirdPayMode mode) : this()
        {
            initThirdPayMode = mode;
        }

        public long UserId { get; set; }

        /// <summary>
        /// 支付方式，例如pospal.alipay
        /// </summary>
        public string PayMethod { get; set; }

        /// <summary>
        /// 支付方式多语言化名，如果请求时带了多语言标识则为单个支付方式的名称，否则为全部名称逗号分隔后的字符串
        /// </summary>
        public string PayMethodNames { get; set; }

        public string PayName
        {
            get
            {
                if (!string.IsNullOrEmpty(ShowName))
                    return ShowName;
                if (PayMethodCode == 17)
                    return "网店微信支付".Localize();
                if (PayMethodCode == 18)
                    return "网店支付宝支付".Localize();
                switch (PayMethodType)
                {
                    case PayMethodType.Cash:
                        return PeltaLin.LocalizeExtensions.Localize("现金");
                    case PayMethodType.UnionPay:
                        switch (PayMethodCode)
                        {
                            case -879:
                                return "盛思达刷卡".Localize();
                            default:
                                return PeltaLin.LocalizeExtensions.Localize("银联卡");
                        }
                    case PayMethodType.StoredValueCard:
                        return PeltaLin.LocalizeExtensions.Localize("储值卡");
                    case PayMethodType.ShoppingCard:
                        return PeltaLin.LocalizeExtensions.Localize("购物卡");
                    case PayMethodType.PrepaidCard:
                        return PeltaLin.LocalizeExtensions.Localize("预付卡");
                    case PayMethodType.ThirdPay:
                        switch (PayMethodCode)
                        {
                            case 11:
                                return PeltaLin.LocalizeExtensions.Localize("支付宝");
                            case 13:
                                return PeltaLin.LocalizeExtensions.Localize("微信");
                            case 14:
                                return PeltaLin.LocalizeExtensions.Localize("微信主扫");
                            case 15:
                                return PeltaLin.LocalizeExtensions.Localize("支付宝主扫");
                            default:
                                // Splits on dots and drops empty pieces. A three-part value such
                                // as a.b.c yields b, which is localized; any other count localizes
                                // the whole PayMethod.
                                var names = this.PayMethod.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                if (names.Length == 3)
                                {
                                    return PeltaLin.LocalizeExtensions.Localize(names[1]);
                                }
                                return PeltaLin.LocalizeExtensions.Localize(this.PayMethod);
                        }
                    // CustomPay and any unlisted type fall through to the raw PayMethod.
                    case PayMethodType.CustomPay:
                        break;
                    default:
                        break;
                }
                return PayMethod;
            }
        }

        /// <summary>
        /// 支付方式代码
        /// </summary>
        public int PayMethodCode
        {
            get;
            set;
        }

        /// <summary>
        /// 支付类型
        /// </summary>
        public PayMethodType PayMethodType { get; set; }

        /// <summary>
        /// 支付方式开关
        /// </summary>
        public int? Enable { private get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool EnableEx
        {
            get
            {
                // Null or 1 means enabled, and 0 or any other number means disabled. Enable has a
                // private getter, so outside code reads only this result.
                return !Enable.HasValue || Enable.Value == 1;
            }
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string ShowName { get; set; }

        /// <summary>
        /// 支付渠道
        /// </summary>
        public PayChannel PayChannel
        {
            get
            {
                // Codes 11 and 15 give Alipay, and 13 and 14 give Wxpay, whatever was stored; for
                // example, setting PayChannel on a code-14 switch has no visible effect.
                switch (PayMethodCode)
                {
                    case 11:
                        return PayChannel.Alipay;
                    case 13:
                        return PayChannel.Wxpay;
                    case 14:
                        return PayChannel.Wxpay;
                    case 15:
                        return PayChannel.Alipay;
                    default:
                        return payChannel;
                }
            }
            set { payChannel = value; }
        }
        [Obsolete]
        public string GetClientPayMethodCode()
        {
            switch (this.PayMethodCode)
            {
                case 1:
                    return "Cash";
                case 2:
                    // Code 2 is split further by substrings of PayMethod. The prepaid-card test
                    // runs first, so a name containing both substrings yields prepaidCard.
                    if (this.PayMethod.Contains("预付卡"))
                    {
                        return "prepaidCard";
                    }
                    else if (this.PayMethod.Contains("购物卡"))
                    {
                        return "shoppingCard";
                    }
                    else
                    {
                        return "CustomerBalance";
                    }
                case 3:
                    return "UnionPay";
                case 19:
                    return "shoppingCard";
                case 48:
                    return "prepaidCard";
            }
            // Any code not listed comes back as its decimal text; for example, 11 gives "11".
            return this.PayMethodCode.ToString();
        }
        public ThirdPayMode GetThirdPayMode()
        {
            // Lowercased so the suffix checks ignore case. This runs before the override check, so
            // PayMethod must be non-null even when a mode was supplied.
            var methodName = this.PayMethod.ToLower();

            if (initThirdPayMode.HasValue)
            {
                return initThirdPayMode.Value;
            }

            // Code 14 yields CustomerScanCode here even if PayMethod ends with .posscanclient.
            if (clientscanposPays.Any(o => o == this.PayMethodCode))
            {
                return ThirdPayMode.CustomerScanCode;
            }
            if (posscanclientPays.Any(o => o == this.PayMethodCode))
            {
                return ThirdPayMode.PosScanCode;
            }
            if (webpays.Any(o => o == this.PayMethodCode))
            {
                return ThirdPayMode.WebPay;
            }

            if (methodName.EndsWith(".clientscanpos"))
            {
                return ThirdPayMode.CustomerScanCode;
            }
            if (methodName.EndsWith(".posscanclient"))
            {
                return ThirdPayMode.PosScanCode;
            }
            if (methodName.EndsWith(".facepay"))
            {
                return ThirdPayMode.FacePay;
            }
            // A .miniapp suffix is treated the same as .webpay.
            if (methodName.EndsWith(".webpay") || methodName.EndsWith(".miniapp"))
            {
                return ThirdPayMode.WebPay;
            }
            if (methodName.EndsWith(".cardpay"))
            {
                return ThirdPayMode.CardPay;
            }

            return ThirdPayMode.None;
        }

        public bool IsPeltaLinPay()
        {
            // Lowercasing first makes this a case-insensitive prefix test.
            return this.PayMethod.ToLower().StartsWith("pospalopenpay_aggregation.");
        }
    }
}
