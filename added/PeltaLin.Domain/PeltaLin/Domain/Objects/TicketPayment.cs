using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;
using PosTouch;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One payment of a ticket (row of the ticketPayment table). PaymentContent and the discount
    /// and cash coupon lists are kept as JSON.
    /// </summary>
    [Serializable]
    public partial class TicketPayment
    {
        public enum OperateTypes
        {
            Pay = 0,
            Collection = 1,
        }

        public TicketPayment()
        {
        }

        /// <summary>
        /// A payment of the given amount by the given method code.
        /// </summary>
        public TicketPayment(string payMethod, decimal amount)
        {
            PayMethod = payMethod;
            Amount = amount;
        }

        public long UId { get; set; }
        public long TicketUId { get; set; }
        public string PayMethod { get; set; }
        public int? PayMethodCode { get; set; }
        public string PayMethodName { get; set; }
        public decimal Amount { get; set; }
        public decimal? BasePayAmount { get; set; }
        public decimal? ReceivedAmount { get; set; }
        public decimal Change { get; set; }
        public decimal? PaymentDiscountAmount { get; set; }
        public decimal? AdditionalRateDiscountAmount { get; set; }
        public decimal? PaySellingPrice { get; set; }
        public string localOrderNo { get; set; }
        public string externalOrderNo { get; set; }
        public long PaymentId { get; set; }
        public TicketPaymentContent PaymentContent { get; set; }
        public int OperateType { get; set; }
        public List<TicketPaymentDiscount> discountDetails { get; set; }
        public List<TicketAddRequestModel.TicketCashCouponPayItem> ticketCashCouponPayItems { get; set; }

        /// <summary>
        /// Business amount and received amount of a record payment (columns busiAmount and
        /// busiReceivedAmount); null when the payment carries none.
        /// </summary>
        public decimal? BusiAmount { get; set; }
        public decimal? BusiReceivedAmount { get; set; }

        /// <summary>
        /// What the payment device answered for this payment, kept to refund or reverse it.
        /// </summary>
        public PeltaLin.POSExternalDeviceServiceFramework.PayDevices.PayDeviceResult PayDeviceResult { get; set; }

        public static TicketPayment Create(DataRow row)
        {
            var content = row.GetValue<string>("PaymentContent", null);
            return new TicketPayment
            {
                UId = row.GetValue<long>("uId"),
                TicketUId = row.GetValue<long>("ticketUId"),
                PayMethod = row.GetValue<string>("payMethod", null),
                PayMethodCode = row.GetNullableValue<int>("payMethodCode"),
                Amount = row.GetValue<decimal>("amount"),
                PaymentDiscountAmount = row.GetNullableValue<decimal>("paymentDiscountAmount"),
                AdditionalRateDiscountAmount = row.GetNullableValue<decimal>("additionalRateDiscountAmount"),
                PaySellingPrice = row.GetNullableValue<decimal>("paySellingPrice"),
                localOrderNo = row.GetValue<string>("localOrderNo", null),
                externalOrderNo = row.GetValue<string>("externalOrderNo", null),
                PaymentId = row.GetValue<long>("PaymentId"),
                PaymentContent = string.IsNullOrEmpty(content) ? null : JsonConvert.DeserializeObject<TicketPaymentContent>(content),
            };
        }

        /// <summary>
        /// A deep copy made through a JSON round trip.
        /// </summary>
        public TicketPayment CloneByJson()
        {
            return JsonConvert.DeserializeObject<TicketPayment>(JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// The payment as receipts list it, "name:amount" (its name, else its pay code), e.g. "现金:17.5".
        /// </summary>
        public override string ToString()
        {
            return (string.IsNullOrEmpty(PayMethodName) ? PayMethod : PayMethodName) + ":" + AppConvert.ToString(Amount);
        }
    }
}
