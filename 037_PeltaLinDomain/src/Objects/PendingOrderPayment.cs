/*
 * Holds payment records tied to pending orders and maps them from database rows with the GetValue
 * extension, using 0 or 0m fallbacks for numeric columns. PendingOrderPayment carries the full
 * record. PendingOrderPaymentForTableDisplay is a narrow projection whose factory reads only uid,
 * pendingOrderUid and amount. Neither factory sets every property: Uidx and TableStatusUid on the
 * full record, and TableStatusUid and OtherDatas on the projection, keep their defaults unless a
 * caller assigns them.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 挂单支付记录表
    /// </summary>
    public class PendingOrderPayment
    {
        /// <summary>
        /// Id and Uid are separate values read from the "id" and "uid" columns, and both fall back
        /// to 0 when the row lacks them.
        /// </summary>
        public Int64 Id { get; set; }
        public Int64 Uid { get; set; }
        public Int32 UserId { get; set; }
        /// <summary>
        /// 关联挂单表挂单UID
        /// </summary>
        public long PendingOrderUid { get; set; }
        /// <summary>
        /// 支付记录序号
        /// </summary>
        public long Uidx { get; set; }
        /// <summary>
        /// 关联桌台状态UID
        /// </summary>
        public long TableStatusUid { get; set; }
        /// <summary>
        /// 支付方式码
        /// </summary>
        public int PayMethodCode { get; set; }
        /// <summary>
        /// PayMethod and PayMethodCaption are text columns read with no fallback, stored alongside
        /// the numeric PayMethodCode.
        /// </summary>
        public string PayMethod { get; set; }
        public string PayMethodCaption { get; set; }
        /// <summary>
        /// 本地订单编号
        /// </summary>
        public string LocalOrderNo { get; set; }
        /// <summary>
        /// 支付系统编号
        /// </summary>
        public string PaymentId { get; set; }
        /// <summary>
        /// 外部交易编号
        /// </summary>
        public string ExtenalOrderNo { get; set; }
        /// <summary>
        /// 支付凭证
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 其他数据
        /// </summary>
        public string OtherDatas { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 找零
        /// </summary>
        public decimal ChangeAmount { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        /// <summary>
        /// Empty parameterless constructor, which the object initializer in Create calls.
        /// </summary>
        public PendingOrderPayment() { }

        /// <summary>
        /// Reads the column "extenalOrderNo" exactly as spelled. Amount and ChangeAmount fall back
        /// to 0m, and the uid columns to 0.
        /// </summary>
        public static PendingOrderPayment Create(DataRow row)
        {
            var info = new PendingOrderPayment()
            {
                Id = row.GetValue("id", 0L),
                Amount = row.GetValue("amount", 0m),
                ChangeAmount = row.GetValue("changeAmount", 0m),
                Code = row.GetValue<string>("code"),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime"),
                ExtenalOrderNo = row.GetValue<string>("extenalOrderNo"),
                LocalOrderNo = row.GetValue<string>("localOrderNo"),
                OtherDatas = row.GetValue<string>("otherDatas"),
                PaymentId = row.GetValue<string>("paymentId"),
                PayMethod = row.GetValue<string>("payMethod"),
                PayMethodCaption = row.GetValue<string>("payMethodCaption"),
                PayMethodCode = row.GetValue("payMethodCode", 0),
                PendingOrderUid = row.GetValue("pendingOrderUid", 0L),
                Uid = row.GetValue("uid", 0L),
                UserId = row.GetValue("userId", 0)
            };
            return info;
        }
    }

    /// <summary>
    /// Reduced shape for table views: only ids, the amount and OtherDatas, with no dates, user id
    /// or payment method.
    /// </summary>
    public class PendingOrderPaymentForTableDisplay
    {
        public Int64 Uid { get; set; }
        /// <summary>
        /// 关联挂单表挂单UID
        /// </summary>
        public long PendingOrderUid { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 关联桌台状态UID（桌台上未挂在订单下的支付）
        /// </summary>
        public long TableStatusUid { get; set; }

        public string OtherDatas { get; set; }

        /// <summary>
        /// Amount falls back to 0m and both uids to 0L when the row lacks them. No other column in
        /// the row is read.
        /// </summary>
        public static PendingOrderPaymentForTableDisplay Create(DataRow row)
        {
            var info = new PendingOrderPaymentForTableDisplay()
            {
                Uid = row.GetValue("uid", 0L),
                PendingOrderUid = row.GetValue("pendingOrderUid", 0L),
                Amount = row.GetValue("amount", 0m),
            };
            return info;
        }
    }
}
