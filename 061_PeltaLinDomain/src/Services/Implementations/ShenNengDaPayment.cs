/*
 * A scan-code payment that stores a fixed scan code at construction, so requests always send that
 * code instead of a scanned one.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ShenNengDaPayment : JavaThirdPayPosScanCode
    {
        public const int PaymentCode = -1201;

        public ShenNengDaPayment(int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
            string msg;
            this.SetScanCode("ShenNengDaPayment", out msg);
        }

    }
}
