/*
 * Completes a pre-paid self-service order only after ensureTicket returns true. finalizeOrder is
 * skipped when either callback is null or the ticket step fails.
 */
using System;

namespace PosTouch.ViewModels.ChineseFoodPage.SelfOrder
{
    internal static class SelfServicePrePayCompletionGuard
    {
        internal static bool TryComplete(Func<bool> ensureTicket, Action finalizeOrder)
        {
            if (ensureTicket == null || finalizeOrder == null)
            {
                return false;
            }

            if (!ensureTicket())
            {
                return false;
            }

            finalizeOrder();
            return true;
        }
    }
}
