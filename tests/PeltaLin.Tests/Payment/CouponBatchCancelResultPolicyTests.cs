/*
 * Pins the outcome that CouponBatchCancelResultPolicy gives for each kind of batch coupon cancel.
 * Third-party coupons are judged by matching the expected codes against the per-coupon states that
 * come back. Store coupons are judged by a request flag, an expected count and per-coupon success
 * flags. Pending-order cleanup is judged by three flags. Every test calls the static evaluators
 * directly, so the tests share no state and can run in any order.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Models;
using Xunit;

namespace PeltaLin.Tests.Payment
{
    // How the payment module judges a batch cancel of an order's coupons (CouponBatchCancelResultPolicy,
    // which CouponBatchCancelService asks after each call): a batch counts as cancelled only when every
    // coupon is proven cancelled, and once part of it is cancelled a failure never reads as "nothing done".
    public class CouponBatchCancelResultPolicyTests
    {
        /// <summary>
        /// Builds one per-coupon response with a code and the state string the evaluator reads.
        /// </summary>
        private static ThirdPartyCouponCancelInfo Result(string code, string state)
        {
            return new ThirdPartyCouponCancelInfo { CouponCode = code, CancelCouponState = state };
        }

        [Fact]
        public void ThirdPartyCoupons_AllExpectedCodesCancelled_IsSuccess_AndAMissingCodeIsOnlyPartial()
        {
            // Codes are matched without regard to case. Expected "A1" matches returned "a1", and
            // "b2" matches "B2". Both are SUCCESS, so the batch is Success.
            var all = CouponBatchCancelResultPolicy.EvaluateThirdParty(true, false, new[] { "A1", "b2" },
                new[] { Result("a1", "SUCCESS"), Result("B2", "SUCCESS") });
            // B2 gets no response at all. Because A1 is proven cancelled, this is PartialSuccess
            // and not a failure.
            var missing = CouponBatchCancelResultPolicy.EvaluateThirdParty(true, false, new[] { "A1", "B2" },
                new[] { Result("A1", "SUCCESS") });

            Assert.Equal(CouponBatchCancelOutcome.Success, all);
            Assert.Equal(CouponBatchCancelOutcome.PartialSuccess, missing);
        }

        [Fact]
        public void ThirdPartyCoupons_FailureAfterAnEarlierSuccess_IsPartial_AndAllFailedIsADefiniteFailure()
        {
            // The second argument is set here, which the test name reads as an earlier success. A
            // lone FAILED result therefore still gives PartialSuccess.
            var afterPrior = CouponBatchCancelResultPolicy.EvaluateThirdParty(true, true, new[] { "A1" },
                new[] { Result("A1", "FAILED") });
            // Every expected code is FAILED and the second argument is false, so nothing was done:
            // DefiniteFailure.
            var allFailed = CouponBatchCancelResultPolicy.EvaluateThirdParty(true, false, new[] { "A1", "B2" },
                new[] { Result("A1", "FAILED"), Result("B2", "FAILED") });

            Assert.Equal(CouponBatchCancelOutcome.PartialSuccess, afterPrior);
            Assert.Equal(CouponBatchCancelOutcome.DefiniteFailure, allFailed);
        }

        [Fact]
        public void StoreCoupons_ShortCountOrFailedRequestWithSuccesses_IsPartial()
        {
            var ok = new CancelCouponResult { cancelSuccess = true };
            var bad = new CancelCouponResult { cancelSuccess = false };

            // Two successes against an expected count of 2 is the only full Success.
            Assert.Equal(CouponBatchCancelOutcome.Success, CouponBatchCancelResultPolicy.EvaluatePromotionV2(true, 2, new[] { ok, ok }));
            // Two successes against an expected count of 3 leaves one coupon unproven, so the
            // result is PartialSuccess.
            Assert.Equal(CouponBatchCancelOutcome.PartialSuccess, CouponBatchCancelResultPolicy.EvaluatePromotionV2(true, 3, new[] { ok, ok }));
            // The first argument is false, yet one coupon reports success, so the result is
            // PartialSuccess rather than failure.
            Assert.Equal(CouponBatchCancelOutcome.PartialSuccess, CouponBatchCancelResultPolicy.EvaluatePromotionV2(false, 1, new[] { ok }));
            // The first argument is true, but no coupon reports success, so the result is
            // DefiniteFailure.
            Assert.Equal(CouponBatchCancelOutcome.DefiniteFailure, CouponBatchCancelResultPolicy.EvaluatePromotionV2(true, 2, new[] { bad, bad }));
        }

        [Fact]
        public void PendingOrderCleanup_ThatCannotBeVerified_IsNotSuccess()
        {
            // With the first flag set, the other two do not matter: Success.
            Assert.Equal(CouponBatchCancelOutcome.Success, CouponBatchCancelResultPolicy.EvaluatePromotionBatchCleanup(true, false, false));
            Assert.Equal(CouponBatchCancelOutcome.Success, CouponBatchCancelResultPolicy.EvaluatePromotionBatchCleanup(false, true, false));
            // With all three flags false, the cleanup cannot be shown done, so the result is
            // PartialSuccess.
            Assert.Equal(CouponBatchCancelOutcome.PartialSuccess, CouponBatchCancelResultPolicy.EvaluatePromotionBatchCleanup(false, false, false));
            // The second flag alone gave Success on the line above. Adding the third flag lowers
            // it to PartialSuccess.
            Assert.Equal(CouponBatchCancelOutcome.PartialSuccess, CouponBatchCancelResultPolicy.EvaluatePromotionBatchCleanup(false, true, true));
        }
    }
}
