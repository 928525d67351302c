/*
 * Reports a coupon batch cancellation as one of three outcome values plus a user-facing message.
 * Three static factories build it, so a caller can tell a definite failure apart from an outcome
 * that could not be determined.
 */
namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 券批量撤销结果。
    /// </summary>
    public class CouponBatchCancelResult
    {
        /// <summary>
        /// 撤销结果判定。
        /// </summary>
        public CouponBatchCancelOutcome Outcome { get; set; }

        /// <summary>
        /// 用户可读提示信息。
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 返回撤销成功结果。
        /// </summary>
        /// <param name="message">提示信息。</param>
        /// <returns>撤销成功结果。</returns>
        public static CouponBatchCancelResult Succeeded(string message = null)
        {
            // Message defaults to null, so a success result may carry no text at all.
            return new CouponBatchCancelResult
            {
                Outcome = CouponBatchCancelOutcome.Success,
                Message = message
            };
        }

        /// <summary>
        /// 返回明确失败结果。
        /// </summary>
        /// <param name="message">失败原因。</param>
        /// <returns>明确失败结果。</returns>
        public static CouponBatchCancelResult Failed(string message)
        {
            // Unlike Succeeded, a message argument is required here, though nothing stops it being
            // null.
            return new CouponBatchCancelResult
            {
                Outcome = CouponBatchCancelOutcome.DefiniteFailure,
                Message = message
            };
        }

        /// <summary>
        /// 返回结果未知结果。
        /// </summary>
        /// <param name="message">未知原因。</param>
        /// <returns>结果未知结果。</returns>
        public static CouponBatchCancelResult Unknown(string message)
        {
            // Only the Outcome value separates this from Failed, so callers must check Outcome
            // rather than the message to treat an undetermined cancellation differently.
            return new CouponBatchCancelResult
            {
                Outcome = CouponBatchCancelOutcome.Unknown,
                Message = message
            };
        }
    }
}
