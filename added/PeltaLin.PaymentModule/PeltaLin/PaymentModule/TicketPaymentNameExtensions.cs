using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The name of the payment method of a booked payment (paid payments, change-order and abnormal
    /// ticket payments name it in their lines and messages): the name the payment was booked with,
    /// else the configured name of its method code (as the abnormal ticket list matches them), else
    /// the code itself.
    /// </summary>
    internal static class TicketPaymentNameExtensions
    {
        public static string GetPayMethodName(this TicketPayment payment)
        {
            if (payment == null)
            {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(payment.PayMethodName))
            {
                return payment.PayMethodName;
            }
            return GetPayMethodName(payment.PayMethodCode, payment.PayMethod);
        }

        public static string GetPayMethodName(this AbnormalTicketPayment payment)
        {
            return payment == null ? string.Empty : GetPayMethodName(payment.PayMethodCode, payment.PayMethod);
        }

        private static string GetPayMethodName(int? payMethodCode, string payMethod)
        {
            if (payMethodCode.HasValue)
            {
                var all = ObjectsContainer.GetObject<IPaymentRepository>(false)?.GetAllPayments(true, true, false);
                var name = all?.FirstOrDefault(o => o.PayMethodCode == payMethodCode.Value)?.PayName;
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
            }
            return !string.IsNullOrEmpty(payMethod) ? payMethod : payMethodCode?.ToString() ?? string.Empty;
        }
    }

    /// <summary>The application log lines of the payment page's paid payments (category and text), written through the module's logger.</summary>
    internal static class LogUtils
    {
        public static void LogApplicationInfo(string category, string message)
        {
            Logger.Info(string.Format("[{0}] {1}", category, message));
        }
    }
}
