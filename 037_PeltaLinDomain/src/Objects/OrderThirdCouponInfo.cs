/*
 * Maps a database row for a third-party coupon into an OrderThirdCouponInfo using the PeltaLin
 * DataRow extension GetValue. Numeric columns, the boolean flag and the nullable consume date are
 * read with an explicit fallback value. The two factory methods read the same columns, except that
 * only Create reads "del". A record built by CreateForClient therefore always has Del left at
 * false, whatever the row holds.
 */
using System;
using System.Data;
using System.Dynamic;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    //三方券类
    public class OrderThirdCouponInfo
    {
        public long Uid { get; set; }
        public int UserId { get; set; }
        public string Caption { get; set; }
        public string Code { get; set; }
        public int MaxConsume { get; set; }
        public int MinConsume { get; set; }
        public int PaymethodCode { get; set; }
        public long PromotionGroupUid { get; set; }
        public string CommonCouponItem { get; set; }
        /// <summary>
        /// Reads null rather than a sentinel date when the row has no consume date, because the
        /// read passes null as its fallback. Callers can test HasValue to tell whether a date was
        /// stored.
        /// </summary>
        public DateTime? ConsumeDate { get; set; }
        public long CashierUid { get; set; }
        //当UseScanAndConsumeMode = 1时，扫码下单并消费，UseScanAndConsumeMode = 0时，普通消费
        public int UseScanAndConsumeMode { get; set; }
        /// <summary>
        /// Stays 0 when the row has no pending order uid, since 0L is the fallback in both
        /// factories.
        /// </summary>
        public long PendingOrderUid { get; set; }
        public bool Del { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        /// <summary>
        /// Full mapping, including the "del" flag, which falls back to false. The coupon code is
        /// read from the column "Code" with a capital C, unlike the camel-case names around it, so
        /// the query's column must keep that spelling.
        /// </summary>
        public static OrderThirdCouponInfo Create(DataRow row)
        {
            var info = new OrderThirdCouponInfo()
            {
                Uid = row.GetValue("uid", 0L),
                UserId = row.GetValue("userId", 0),
                Caption = row.GetValue<string>("caption"),
                Code = row.GetValue<string>("Code"),
                MaxConsume = row.GetValue("maxConsume", 0),
                MinConsume = row.GetValue("minConsume", 0),
                PaymethodCode = row.GetValue("paymethodCode", 0),
                PromotionGroupUid = row.GetValue("promotionGroupUid", 0L),
                CommonCouponItem = row.GetValue<string>("commonCouponItem"),
                ConsumeDate = row.GetValue<DateTime?>("consumeDate", null),
                CashierUid = row.GetValue("cashierUid", 0L),
                UseScanAndConsumeMode = row.GetValue("useScanAndConsumeMode", 0),
                PendingOrderUid = row.GetValue("pendingOrderUid", 0L),
                Del = row.GetValue("del", false),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime")
            };
            return info;
        }

        /// <summary>
        /// Same mapping as Create without the "del" column, so Del keeps its default of false. The
        /// two factories duplicate the column list rather than sharing it, so any new column must
        /// be added to both.
        /// </summary>
        public static OrderThirdCouponInfo CreateForClient(DataRow row)
        {
            var info = new OrderThirdCouponInfo()
            {
                Uid = row.GetValue("uid", 0L),
                UserId = row.GetValue("userId", 0),
                Caption = row.GetValue<string>("caption"),
                Code = row.GetValue<string>("Code"),
                MaxConsume = row.GetValue("maxConsume", 0),
                MinConsume = row.GetValue("minConsume", 0),
                PaymethodCode = row.GetValue("paymethodCode", 0),
                PromotionGroupUid = row.GetValue("promotionGroupUid", 0L),
                CommonCouponItem = row.GetValue<string>("commonCouponItem"),
                ConsumeDate = row.GetValue<DateTime?>("consumeDate", null),
                CashierUid = row.GetValue("cashierUid", 0L),
                UseScanAndConsumeMode = row.GetValue("useScanAndConsumeMode", 0),
                PendingOrderUid = row.GetValue("pendingOrderUid", 0L),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime")
            };
            return info;
        }
    }
}
