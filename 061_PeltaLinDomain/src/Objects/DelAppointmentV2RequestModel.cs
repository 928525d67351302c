/*
 * Requests deletion of one appointment by uid, listing how each of its payments is to be returned.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class DelAppointmentV2RequestModel : BaseApiModel
    {
        public long appointmentUid { get; set; }
        public List<ReturnBackPayment> returnBackPayments { get; set; }
    }

    /// <summary>
    /// One payment to give back. balance and giftBalance are separate amounts, and card payments
    /// carry their per-card breakdowns in the two lists.
    /// </summary>
    public class ReturnBackPayment
    {
        public int payMethodCode { get; set; }
        public decimal balance { get; set; }
        public decimal giftBalance { get; set; }
        public string externalOrderNo { get; set; }
        /// <summary>
        /// 本地退款订单号
        /// </summary>
        public string localOrderNo { get; set; }
        public string localPayHistory { get; set; }
        public string paymentId { get; set; }
        public List<ShoppingCardCost> shoppingCardCostList { get; set; }
        public List<PrepaidCardCost> prepaidCardCostList { get; set; }
    }
}
