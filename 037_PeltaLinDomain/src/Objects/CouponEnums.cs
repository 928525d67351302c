/*
 * Declares the coupon consumption type, recovery status and recovery operation enums, each with
 * explicit numeric values.
 */
namespace PeltaLin.Domain.Objects
{
    public enum CouponConsumeType
    {
        Unknown = 0,
        PeltaLin = 1,
        ThirdParty = 2
    }

    public enum CouponConsumeRecoveryStatus
    {
        /// <summary>
        /// Because this member is zero, a newly created CouponConsumeRecovery has Status Consuming
        /// until it is set.
        /// </summary>
        Consuming = 0,
        ConsumedPendingCompletion = 1
    }

    public enum CouponRecoveryOperationType
    {
        None = 0,
        Refunding = 1,
        Hanging = 2,
        RefundingRetry = 3,
        HangingRetry = 4
    }
}
