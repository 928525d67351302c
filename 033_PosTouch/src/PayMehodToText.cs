/*
 * Converts payment-method identifiers into Chinese display text in two separate ways. The enum
 * overload looks the value up in a static dictionary that is built on first use, and falls back to
 * the enum member's name when there is no entry. The string overload normalizes stored text
 * through a chain of explicit comparisons and never consults the dictionary. The two can give
 * different text for what looks like the same method, so the result depends on which type the
 * caller holds.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain;

namespace PosTouch
{
    /// <summary>
    /// 支付方式转中文文本
    /// </summary>
    public class PayMehodToText
    {
        /// <summary>
        /// Backing field for dicText; it stays null until the first read, when the getter fills it.
        /// </summary>
        static Dictionary<PayMethod, string> _dicText;

        /// <summary>
        /// Several enum members share one label, for example CustomerBalance and 储值卡 both map to
        /// 储值卡, so the mapping cannot be reversed.
        /// </summary>
        protected static Dictionary<PayMethod, string> dicText
        {
            get
            {
                if (_dicText == null)
                {
                    _dicText = new Dictionary<PayMethod, string>();

                    _dicText.Add(PayMethod.CustomerBalance, "储值卡");
                    _dicText.Add(PayMethod.储值卡, "储值卡");

                    _dicText.Add(PayMethod.Cash, "现金");
                    _dicText.Add(PayMethod.现金, "现金");

                    _dicText.Add(PayMethod.银联卡, "银联卡");
                    _dicText.Add(PayMethod.银联预付卡, "银联预付卡");
                    _dicText.Add(PayMethod.银联预付扫码, "银联预付扫码");
                    _dicText.Add(PayMethod.prepaidCard, "预付卡");

                    _dicText.Add(PayMethod.Alipay, "支付宝");
                    _dicText.Add(PayMethod.AlipayInStore, "支付宝");
                    _dicText.Add(PayMethod.JdpayInStore, "京东支付");

                    _dicText.Add(PayMethod.WxpayInStore, "微支付");
                    _dicText.Add(PayMethod.Wxpay, "微信支付");

                    _dicText.Add(PayMethod.GmcTK, "预付卡");
                    _dicText.Add(PayMethod.JLK, "会员卡");
                    _dicText.Add(PayMethod.JLK_JF, "积分通");
                    _dicText.Add(PayMethod.Allinpay, "通联支付");
                    _dicText.Add(PayMethod.PosScanGyhPay, "启航");

                }
                return _dicText;
            }
        }

        /// <summary>
        /// Matching runs on the upper-cased input, so "wxpay" becomes "WXPAY" and returns 微信支付.
        /// "Foo.Bar" matches no name and becomes "FOO.BAR", and the dot branch returns "BAR". A
        /// value that has no match and no dot comes back upper-cased. Null or empty input returns
        /// defVal only when defVal is non-empty; otherwise the null or empty value comes back.
        /// </summary>
        public static string Get(string payMethod, string defVal = "")
        {
            // The ?. operator keeps a null input null, so the later IsNullOrEmpty checks handle it
            // instead of an exception being thrown here.
            payMethod = payMethod?.ToUpper();
            //兼容老数据
            if (payMethod == "ALIPAYINSTORE" || payMethod == "ALIPAY" || payMethod == "支付宝主扫")
                payMethod = "支付宝";
            else if (payMethod == "JDPAYINSTORE")
                payMethod = "京东支付";
            else if (payMethod == "WXPAYINSTORE" || payMethod == "微主扫" || payMethod == "微信主扫")
                payMethod = "微信支付";
            else if (payMethod == "WXPAY")
                payMethod = "微信支付";
            else if (payMethod == "CASH")
                payMethod = "现金";
            else if (payMethod == "CUSTOMERBALANCE")
                payMethod = "储值卡";
            else if (payMethod == "SHOPCARD")
                payMethod = "购物卡";
            else if (payMethod == "PREPAIDCARD")
                payMethod = "预付卡";
            else if (payMethod == "GMCTK")
                payMethod = "总公司预付卡";
            else if (payMethod == "JLK")
                payMethod = "行业会员卡";
            else if (payMethod == "JLK_JF")
                payMethod = "行业积分通";
            else if (payMethod == "ALLINPAY")
                payMethod = "通联支付";
            else if (payMethod == "POSSCANGYHPAY")
                payMethod = "启航";
            else if (!string.IsNullOrEmpty(payMethod) && payMethod.ToUpper() == "PLATFORMBALANCE")
                payMethod = "平台余额支付";
            else if (!string.IsNullOrEmpty(payMethod) && payMethod.IndexOf(".") > 0)
                payMethod = payMethod.Split('.')[1];
            else if (string.IsNullOrEmpty(payMethod) && !string.IsNullOrEmpty(defVal))
                payMethod = defVal;

            return payMethod;
        }

        /// <summary>
        /// An enum member with no dictionary entry returns its own member name through ToString.
        /// </summary>
        public static string Get(PayMethod payMethod)
        {
            if (!dicText.ContainsKey(payMethod))
            {
                return payMethod.ToString();
            }
            return dicText[payMethod];
        }

    }
}
