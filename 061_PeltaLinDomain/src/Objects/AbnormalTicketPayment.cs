/*
 * Turns one database row describing an abnormal ticket payment into an AbnormalTicketPayment
 * object, copying one row column into each property. The amount fields, the retry data and the
 * nullable state codes all come from the same row, and nothing is computed on the way. Only code
 * in the same assembly can call the factory method, because it is internal.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class AbnormalTicketPayment
    {
        public long Uid { get; set; }
        public long TicketUid { get; set; }
        public string PayMethod { get; set; }
        public int? PayMethodCode { get; set; }
        public decimal Amount { get; set; }
        public decimal PaymentDiscountAmount { get; set; }
        public decimal AdditionalRateDiscountAmount { get; set; }
        public long PaymentId { get; set; }
        public int? PayStatus { get; set; }
        public string ErrorMessage { get; set; }
        public string Remark { get; set; }
        public int? RetryCount { get; set; }
        public DateTime? LastRetryTime { get; set; }
        public string LocalOrderNo { get; set; }
        public long? PaymentProcessBatchId { get; set; }
        public DateTime CreateTime { get; set; }
        public int? AbnormalState { get; set; }

        /// <summary>
        /// Each column is matched by its lower-camel-case key, such as "ticketUid" or
        /// "localOrderNo". PayMethodCode, PayStatus, PaymentProcessBatchId and AbnormalState are
        /// read with GetNullableValue, which matches their nullable property types. The other
        /// columns go through GetValue with the type given to each.
        /// </summary>
        internal static AbnormalTicketPayment Create(DataRow row)
        {
            return new AbnormalTicketPayment()
            {
                Uid = row.GetValue<long>("uid"),
                TicketUid = row.GetValue<long>("ticketUid"),
                PayMethod = row.GetValue<string>("payMethod"),
                PayMethodCode = row.GetNullableValue<int>("payMethodCode"),
                Amount = row.GetValue<decimal>("amount"),
                PaymentDiscountAmount = row.GetValue<decimal>("paymentDiscountAmount"),
                AdditionalRateDiscountAmount = row.GetValue<decimal>("additionalRateDiscountAmount"),
                PaymentId = row.GetValue<long>("paymentId"),
                PayStatus = row.GetNullableValue<int>("payStatus"),
                ErrorMessage = row.GetValue<string>("errorMessage"),
                Remark = row.GetValue<string>("remark"),
                RetryCount = row.GetValue<int>("retryCount"),
                LastRetryTime = row.GetValue<DateTime>("lastRetryTime"),
                PaymentProcessBatchId = row.GetNullableValue<long>("paymentProcessBatchId"),
                CreateTime = row.GetValue<DateTime>("createTime"),
                AbnormalState = row.GetNullableValue<int>("abnormalState"),
                LocalOrderNo = row.GetValue<string>("localOrderNo")
            };
        }
    }
}
