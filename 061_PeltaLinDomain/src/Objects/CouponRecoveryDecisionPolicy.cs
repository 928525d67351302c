/*
 * Chooses how to recover a coupon consumption record against a table's current status, then says
 * whether recovery may go ahead.
 */
namespace PeltaLin.Domain.Objects
{
    public static class CouponRecoveryDecisionPolicy
    {
        public static CouponRecoveryDecision Decide(
            CouponConsumeRecovery record,
            TableStatus currentStatus,
            bool targetOrderContainsBatch)
        {
            // A missing record or a non-positive table uid is rejected before anything else is
            // checked.
            if (record == null || record.TableUid <= 0) return CouponRecoveryDecision.InvalidOriginalTable;
            if (targetOrderContainsBatch) return CouponRecoveryDecision.AlreadyCompleted;
            // No status, or a Normal status, leads to creating a status for the record's table.
            if (currentStatus == null || currentStatus.Status == TableInStatus.Normal)
                return CouponRecoveryDecision.CreateOriginalTableStatus;
            // A live status that belongs to a different table than the record's cannot be used.
            if (currentStatus.TableUid != record.TableUid) return CouponRecoveryDecision.InvalidOriginalTable;
            // Same table but a different status uid requires the caller to confirm appending to
            // the new order.
            return currentStatus.Uid == record.OriginalTableStatusUid
                ? CouponRecoveryDecision.UseCurrentStatus
                : CouponRecoveryDecision.NeedConfirmAppendToNewOrder;
        }

        public static bool ShouldProceed(CouponRecoveryDecision decision, bool confirmedAppendToNewOrder)
        {
            if (decision == CouponRecoveryDecision.UseCurrentStatus ||
                decision == CouponRecoveryDecision.CreateOriginalTableStatus)
            {
                return true;
            }
            // Any other decision, such as InvalidOriginalTable or AlreadyCompleted, returns false.
            return decision == CouponRecoveryDecision.NeedConfirmAppendToNewOrder && confirmedAppendToNewOrder;
        }
    }
}
