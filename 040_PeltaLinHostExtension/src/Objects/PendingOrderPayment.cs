/*
 * Records one payment against a pending order: the method code, name and caption, the local,
 * external and payment identifiers, an extra code and other data text, the amount and change, and
 * the creation time. The static Create fills every property from a DataRow column named like the
 * property with a lower-case first letter, read through GetValue. Each payment links to its order
 * through PendingOrderUid.
 */
using System;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    public partial class PendingOrderPayment
    {
        public Int64 Id { get; set; }
        public Int64 Uid { get; set; }
        public int UserId { get; set; }
        public Int64 PendingOrderUid { get; set; }
        /// <summary>
        /// PayMethodCode is an int read with GetValue&lt;Int32&gt;, kept beside the string
        /// PayMethod and PayMethodCaption.
        /// </summary>
        public int PayMethodCode { get; set; }
        public string PayMethod { get; set; }
        public string PayMethodCaption { get; set; }
        public string LocalOrderNo { get; set; }
        public string PaymentId { get; set; }
        public string ExtenalOrderNo { get; set; }
        public string Code { get; set; }
        public string OtherDatas { get; set; }
        public Decimal Amount { get; set; }
        public Decimal ChangeAmount { get; set; }
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// Unlike PendingOrder and PendingOrderItem, every column here is read as a scalar, so
        /// GetJsonValue is not used.
        /// </summary>
        public static PendingOrderPayment Create(DataRow row)
        {
            return new PendingOrderPayment
            {
                Id = row.GetValue<Int64>("id"),
                Amount = row.GetValue<Decimal>("amount"),
                ChangeAmount = row.GetValue<Decimal>("changeAmount"),
                Code = row.GetValue<string>("code"),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                ExtenalOrderNo = row.GetValue<string>("extenalOrderNo"),
                LocalOrderNo = row.GetValue<string>("localOrderNo"),
                OtherDatas = row.GetValue<string>("otherDatas"),
                PaymentId = row.GetValue<string>("paymentId"),
                PayMethod = row.GetValue<string>("payMethod"),
                PayMethodCaption = row.GetValue<string>("payMethodCaption"),
                PayMethodCode = row.GetValue<Int32>("payMethodCode"),
                PendingOrderUid = row.GetValue<Int64>("pendingOrderUid"),
                Uid = row.GetValue<Int64>("uid"),
                UserId = row.GetValue<Int32>("userId")
            };
        }
    }
}
