/*
 * Declares the third-party payment refund request event, whose arguments name a local order
 * number, the total amount and a nullable success flag.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class RequestThirdPaymentRefundEvent : BaseEvent<RequestThirdPaymentRefundArgs>
    {
    }

    public class RequestThirdPaymentRefundArgs : BaseWindowOwner
    {
        public string LocalOrderNo { get; set; }

        public decimal TotalAmount { get; set; }

        public bool? IsSuccessful { get; set; }
    }
}
