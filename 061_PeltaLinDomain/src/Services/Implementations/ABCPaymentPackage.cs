/*
 * Classifies a scanned payment code by pattern and routes it to the inner payment whose method
 * code the merge setting assigns to that channel. SetScanCode picks that inner payment and copies
 * the current context, pay amount and book amount onto it. It then lets the inner payment validate
 * the code itself. Only on success does that payment become the single entry in SuccessPayments.
 */
using PeltaLin.Domain.Objects;
using System.Text.RegularExpressions;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ABCPaymentPackage : AggregatePaymentPackage, IScanCodeCallable
    {

        private PaymethodMergeSetting setting = null;

        public ABCPaymentPackage(PaymethodMergeSetting setting) : base(setting)
        {
            this.setting = setting;
        }

        public string ScanCode { get; private set; }

        /// <summary>
        /// Examples: 13 followed by 16 digits (18 characters) matches this pattern, 62556 followed
        /// by 14 digits (19 characters) matches abcPayRegex, and 28 followed by 16 digits matches
        /// alipayPayRegex.
        /// </summary>
        private Regex wechatPayRegex = new Regex(@"^1[0,1,2,3,4,5][0-9]{16}$");
        private Regex alipayPayRegex = new Regex(@"^((2[5-9])|(3[0]))[0-9]{16,24}");
        private Regex abcPayRegex = new Regex(@"^(62556|62356)[0-9]{14}$");


        public bool SetScanCode(string code, out string msg)
        {
            ScanCode = code ?? string.Empty;
            var isWechatPayCode = false;
            var isAlipayPayCode = false;
            // The patterns are tried in the order abcPayRegex, wechatPayRegex, alipayPayRegex, and
            // at most one flag is set; a null code becomes empty and matches none of them.
            var isABCPayCode = abcPayRegex.IsMatch(ScanCode);
            if (!isABCPayCode)
            {
                isWechatPayCode = wechatPayRegex.IsMatch(ScanCode);
                if (!isWechatPayCode)
                {
                    isAlipayPayCode = alipayPayRegex.IsMatch(ScanCode);
                }
            }

            // Cleared first, so a payment chosen by an earlier scan is not reused when this code
            // matches nothing.
            ThirdPayPosScanCode = null;
            foreach (var pa in Payments)
            {
                // Every inner payment is cast to IScanCodeCallable, and the loop does not stop at
                // a match, so the last payment with the matching code wins.
                var callable = (IScanCodeCallable)pa;
                var paymentCode = callable.GetPaymentCode();
                if (isWechatPayCode && setting.wxpayMethodCode == paymentCode)
                {
                    ThirdPayPosScanCode = callable;
                }
                else if (isAlipayPayCode && setting.alipayPayMethodCode == paymentCode)
                {
                    ThirdPayPosScanCode = callable;
                }
                else if (isABCPayCode && setting.unionpayMethodCode == paymentCode)
                {
                    ThirdPayPosScanCode = callable;
                }
            }

            if (null == ThirdPayPosScanCode)
            {
                msg = string.Format("支付二维码无效，请出示{0}支付二维码！".Localize(), PaymentName);
                return false;
            }

            ThirdPayPosScanCode.CurrentContext = CurrentContext;
            // PayAmount is set through BasePayment. Context and amounts are set before the inner
            // SetScanCode so that it sees them.
            if (ThirdPayPosScanCode is BasePayment checkoutTypeCashier)
            {
                checkoutTypeCashier.PayAmount = PayAmount;
            }
            else
            {
                msg = "设置支付金额时出错！".Localize();
                return false;
            }
            ThirdPayPosScanCode.BookAmount = BookAmount;
            // A failure reported by the inner payment is returned with its message.
            if (!ThirdPayPosScanCode.SetScanCode(code, out msg))
            {
                return false;
            }
            //可以收款设置
            SuccessPayments = new[] { ThirdPayPosScanCode };
            msg = string.Empty;
            return true;
        }

    }
}
