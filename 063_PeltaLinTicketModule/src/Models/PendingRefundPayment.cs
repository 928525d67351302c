/*
 * Holds one payment method selected for refund, the amount to refund on it, and whether the server
 * or the client carries out the refund.
 */
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 待退款的支付方式
    /// </summary>
    public class PendingRefundPayment
    {
        public string PaymentName { get; set; }

        public int PayMethodCode { get; set; }

        /// <summary>
        /// 本次退款金额
        /// </summary>
        public decimal RefundAmount { get; set; }

        /// <summary>
        /// 通过服务器退款
        /// </summary>
        public bool RefundByServer { get; set; }

        public PayDeviceResult PayDeviceResult { get; set; }

        public override string ToString()
        {
            // Example: a client refund on "Cash" with code 1 and amount 10m prints
            // "[Cash(1c):10]". A server refund prints "s" in place of "c". A null name prints as
            // empty.
            return $"[{this.PaymentName ?? string.Empty}({this.PayMethodCode}{(RefundByServer? "s" : "c")}):{this.RefundAmount}]";
        }
    }
}
