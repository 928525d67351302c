/*
 * Turns a host action outcome into a response state. When the host reports the request as a
 * repeat, the local order is removed and then confirmed gone through the caller's exists and
 * remove callbacks.
 */
using System;

namespace PosTouch.ViewModels.ChineseFoodPage.SelfOrder
{
    public static class SelfServiceOrderRepeatCleanupPolicy
    {
        public static SelfServiceOrderActionResponseState Resolve(
            bool sendSucceeded,
            bool isRepeatResponse,
            string orderNo,
            Func<string, bool> exists,
            Func<string, bool> remove,
            Action onCleaned = null)
        {
            if (!isRepeatResponse)
            {
                return sendSucceeded
                    ? SelfServiceOrderActionResponseState.Success
                    : SelfServiceOrderActionResponseState.Failure;
            }

            if (string.IsNullOrWhiteSpace(orderNo) || exists == null || remove == null)
            {
                return SelfServiceOrderActionResponseState.RepeatCleanupFailed;
            }

            // An order that is already absent counts as cleaned, and onCleaned still fires.
            if (!exists(orderNo))
            {
                if (onCleaned != null)
                {
                    onCleaned();
                }
                return SelfServiceOrderActionResponseState.RepeatCleaned;
            }

            // The return value of remove is ignored, and success is judged only by re-checking
            // exists afterwards.
            remove(orderNo);
            if (exists(orderNo))
            {
                return SelfServiceOrderActionResponseState.RepeatCleanupFailed;
            }

            if (onCleaned != null)
            {
                onCleaned();
            }
            return SelfServiceOrderActionResponseState.RepeatCleaned;
        }
    }
}
