/*
 * Records one payment made against an appointment: method, amount, order numbers, local pay
 * history and payment id.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class AppointmentPayment
    {

        public int id { get; set; }

        public long appointmentUid { get; set; }

        public int payMethodCode { get; set; }
        /// <summary>
        /// Alias with no storage of its own: setting payMethod to 3 makes payMethodCode 3, and
        /// reading either name returns the same value.
        /// </summary>
        public int payMethod
        { get { return payMethodCode; } set { payMethodCode = value; } }

        public string payMethodName { get; set; }

        public decimal amount { get; set; }

        public int? appointmentType { get; set; }

        public string localOrderNo { get; set; }

        public string externalOrderNo { get; set; }

        /// <summary>
        /// 本地支付历史
        /// </summary>
        public string localPayHistory { get; set; }

        public string paymentId { get; set; }
    }
}
