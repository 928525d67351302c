using System;
using System.Collections.Generic;
using System.Text;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Builds one line of the payment log: the order it belongs to, the screen action (control and event),
    /// tags and messages, in the order they were added. Written from its callers in this module
    /// (Logger.Info(LogBuilder.Create(page).AddUIBehavior(...).AddMessage(...))).
    /// </summary>
    public class LogBuilder
    {
        private readonly string _orderSn;
        private readonly List<string> _parts = new List<string>();
        private bool _paymentMode;

        private LogBuilder(string orderSn)
        {
            _orderSn = orderSn;
        }

        public static LogBuilder Create(string orderSn)
        {
            return new LogBuilder(orderSn);
        }

        /// <summary>A payment page logs under its order, and marks the line as refund or payment.</summary>
        public static LogBuilder Create(PaymentPageViewModel paymentPageViewModel)
        {
            var builder = new LogBuilder(paymentPageViewModel?.OrderSn);
            if (paymentPageViewModel != null)
            {
                builder.AddDescriptionTag(paymentPageViewModel.IsRefundMode ? "退款" : "支付");
            }
            return builder;
        }

        public LogBuilder IsPaymentMode()
        {
            _paymentMode = true;
            return this;
        }

        public LogBuilder AddUIBehavior(string element, string behavior)
        {
            _parts.Add(string.Format("[UI:{0}.{1}]", element, behavior));
            return this;
        }

        public LogBuilder AddBehavior(string behavior)
        {
            _parts.Add(string.Format("[{0}]", behavior));
            return this;
        }

        public LogBuilder AddDescriptionTag(string tag)
        {
            _parts.Add(string.Format("#{0}", tag));
            return this;
        }

        public LogBuilder AddMessage(string message)
        {
            _parts.Add(message ?? string.Empty);
            return this;
        }

        /// <summary>Scanned pay codes are logged masked: only the first and last four characters stay.</summary>
        public LogBuilder AddScanCodeMessage(string scanCode)
        {
            var code = scanCode ?? string.Empty;
            if (code.Length > 8)
            {
                code = code.Substring(0, 4) + new string('*', code.Length - 8) + code.Substring(code.Length - 4);
            }
            _parts.Add(string.Format("[ScanCode:{0}]", code));
            return this;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(_paymentMode ? "[Payment]" : "[PaymentModule]");
            if (!string.IsNullOrEmpty(_orderSn))
            {
                sb.Append("[").Append(_orderSn).Append("]");
            }
            foreach (var part in _parts)
            {
                sb.Append(' ').Append(part);
            }
            return sb.ToString();
        }
    }
}
