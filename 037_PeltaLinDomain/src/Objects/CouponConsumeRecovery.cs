/*
 * Holds one coupon consumption recovery check record as plain settable properties with no logic of
 * its own; its coupon type, status and operation type use the enums declared alongside it.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 优惠券核销待恢复检查单。
    /// </summary>
    public class CouponConsumeRecovery
    {
        public long Uid { get; set; }
        public int UserId { get; set; }
        public string DeviceId { get; set; }
        public long CashierUid { get; set; }
        public long TableUid { get; set; }
        public long OriginalTableStatusUid { get; set; }
        public CouponConsumeType CouponType { get; set; }
        public long ConsumeBatchUid { get; set; }
        public CouponConsumeRecoveryStatus Status { get; set; }
        public CouponRecoveryOperationType OperationType { get; set; }
        public string Detail { get; set; }
        public string LastError { get; set; }
        /// <summary>
        /// Both timestamps are plain settable values; nothing in this class sets or updates them.
        /// </summary>
        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
