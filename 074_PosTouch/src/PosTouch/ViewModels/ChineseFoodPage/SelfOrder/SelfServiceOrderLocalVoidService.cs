/*
 * Voids a self-service order from local data only, under a per-order lock that the caller
 * supplies. It also provides the fixed texts for confirmation, busy, success and failure.
 */
using System;

namespace PosTouch.ViewModels.ChineseFoodPage.SelfOrder
{
    internal static class SelfServiceOrderLocalVoidService
    {
        internal const string ProcessingMessage = "自助单正在处理中，请稍后再试。";
        internal const string SuccessMessage = "本机自助单已作废。";
        internal const string FailureMessage = "自助单作废失败，请重试。";

        internal static string BuildConfirmationMessage(string orderNo)
        {
            return string.Format(
                "作废仅删除本机自助单数据，不会撤销线上订单、退款或删除已生成的挂单。确认作废自助单【{0}】？",
                orderNo);
        }

        internal static bool TryVoid(
            string orderNo,
            Func<string, bool> tryAcquire,
            Action<string> release,
            Func<string, bool> remove,
            out string message)
        {
            // Invalid input fails before anything is acquired, so release is never called without
            // a matching acquire.
            if (string.IsNullOrWhiteSpace(orderNo) ||
                tryAcquire == null ||
                release == null ||
                remove == null)
            {
                message = FailureMessage;
                return false;
            }

            // A false acquire means another operation holds this order, so it is reported as still
            // processing rather than as a failure.
            if (!tryAcquire(orderNo))
            {
                message = ProcessingMessage;
                return false;
            }

            try
            {
                bool removed = remove(orderNo);
                message = removed ? SuccessMessage : FailureMessage;
                return removed;
            }
            finally
            {
                // Release runs even if remove throws, so the order is not left locked.
                release(orderNo);
            }
        }
    }
}
