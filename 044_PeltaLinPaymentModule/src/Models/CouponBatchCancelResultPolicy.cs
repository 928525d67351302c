/*
 * Classifies the result of a batch coupon cancellation as Success, PartialSuccess or
 * DefiniteFailure from the request status and per-coupon results, and picks which coupon codes to
 * send. Mixed or incomplete outcomes fall to PartialSuccess. DefiniteFailure is returned only when
 * nothing succeeded and at least one failure was reported, and Success only on full confirmation.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Models
{
    public static class CouponBatchCancelResultPolicy
    {
        public static CouponBatchCancelOutcome EvaluatePromotionV2(
            bool requestSucceeded,
            int requestedCount,
            IEnumerable<CancelCouponResult> results)
        {
            // Null results count as empty and null items are ignored. Requested 3 with 2 successes
            // and no failures is PartialSuccess; 3 of 3 with a succeeded request is Success.
            var items = (results ?? Enumerable.Empty<CancelCouponResult>()).ToList();
            var successCount = items.Count(o => o != null && o.cancelSuccess);
            var failedCount = items.Count(o => o != null && !o.cancelSuccess);

            if (successCount > 0 &&
                (failedCount > 0 || successCount < requestedCount || !requestSucceeded))
            {
                return CouponBatchCancelOutcome.PartialSuccess;
            }

            if (successCount == 0 && failedCount > 0)
            {
                return CouponBatchCancelOutcome.DefiniteFailure;
            }

            // Also reached with no results at all, which gives PartialSuccess rather than failure.
            return requestSucceeded && requestedCount > 0 && successCount == requestedCount
                ? CouponBatchCancelOutcome.Success
                : CouponBatchCancelOutcome.PartialSuccess;
        }

        public static CouponBatchCancelOutcome EvaluateThirdParty(
            bool requestSucceeded,
            bool hasPriorSuccess,
            IEnumerable<string> expectedCouponCodes,
            IEnumerable<ThirdPartyCouponCancelInfo> results)
        {
            var items = (results ?? Enumerable.Empty<ThirdPartyCouponCancelInfo>()).ToList();
            // Codes compare case-insensitively and blank codes are dropped. States are matched
            // exactly, so any state other than SUCCESS or FAILED counts as neither.
            var expectedCodes = new HashSet<string>(
                (expectedCouponCodes ?? Enumerable.Empty<string>()).Where(o => !string.IsNullOrWhiteSpace(o)),
                StringComparer.OrdinalIgnoreCase);
            var successCodes = new HashSet<string>(
                items.Where(o => o?.CancelCouponState == "SUCCESS")
                    .Select(o => o.CouponCode)
                    .Where(o => !string.IsNullOrWhiteSpace(o)),
                StringComparer.OrdinalIgnoreCase);
            var returnedCodes = new HashSet<string>(
                items.Select(o => o?.CouponCode).Where(o => !string.IsNullOrWhiteSpace(o)),
                StringComparer.OrdinalIgnoreCase);
            var successCount = items.Count(o => o?.CancelCouponState == "SUCCESS");
            var failedCount = items.Count(o => o?.CancelCouponState == "FAILED");
            var missingExpectedCode = expectedCodes.Any(o => !successCodes.Contains(o));
            var hasAllExpectedResultCodes = expectedCodes.Count > 0 &&
                                            expectedCodes.All(returnedCodes.Contains);

            // A failure after an earlier successful attempt (hasPriorSuccess) means some coupons
            // are already cancelled, so the outcome is partial. Expected {A,B} with A SUCCESS and
            // B FAILED also lands here.
            if ((successCount > 0 && failedCount > 0) ||
                (hasPriorSuccess && failedCount > 0) ||
                (successCount > 0 && (missingExpectedCode || !requestSucceeded)))
            {
                return CouponBatchCancelOutcome.PartialSuccess;
            }

            // If results exist but some expected code never came back, the outcome is unknown:
            // expected {A,B} with only A FAILED is PartialSuccess, not DefiniteFailure.
            if (!hasAllExpectedResultCodes && (successCount > 0 || failedCount > 0))
            {
                return CouponBatchCancelOutcome.PartialSuccess;
            }

            if (successCount == 0 && failedCount > 0)
            {
                return CouponBatchCancelOutcome.DefiniteFailure;
            }

            return requestSucceeded && expectedCodes.Count > 0 && !missingExpectedCode
                ? CouponBatchCancelOutcome.Success
                : CouponBatchCancelOutcome.PartialSuccess;
        }

        public static CouponBatchCancelOutcome EvaluateThirdParty(
            bool requestSucceeded,
            bool hasPriorSuccess,
            IEnumerable<ThirdPartyCouponCancelInfo> results)
        {
            var items = (results ?? Enumerable.Empty<ThirdPartyCouponCancelInfo>()).ToList();
            // Treats the returned codes as the expected set, so only codes present in the results
            // are checked. Results whose codes are all blank give PartialSuccess.
            return EvaluateThirdParty(
                requestSucceeded,
                hasPriorSuccess,
                items.Select(o => o?.CouponCode),
                items);
        }

        public static CouponBatchCancelOutcome EvaluatePromotionBatchCleanup(
            bool deleteSucceeded,
            bool querySucceeded,
            bool hasActiveBatch)
        {
            if (deleteSucceeded)
            {
                return CouponBatchCancelOutcome.Success;
            }

            // A failed delete still counts as Success when the follow-up query succeeded and found
            // no active batch. A failed query leaves the state unknown.
            return !querySucceeded || hasActiveBatch
                ? CouponBatchCancelOutcome.PartialSuccess
                : CouponBatchCancelOutcome.Success;
        }

        public static List<string> SelectPromotionExternalRequestCodes(
            bool useV2IdempotentApi,
            IEnumerable<string> allCouponCodes,
            IEnumerable<string> pendingCouponCodes)
        {
            // The V2 path resends every code; the other path sends only pending ones. Null becomes
            // an empty list, blanks are dropped and case-insensitive duplicates are removed.
            var source = useV2IdempotentApi ? allCouponCodes : pendingCouponCodes;

            return (source ?? Enumerable.Empty<string>())
                .Where(o => !string.IsNullOrWhiteSpace(o))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }
    }
}
