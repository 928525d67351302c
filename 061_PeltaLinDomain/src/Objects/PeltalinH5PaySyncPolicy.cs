/*
 * Chooses how to handle an H5 pay record. It is skipped when the ticket already exists locally,
 * fetched and written when a cashier is logged in, and otherwise stored until login.
 */
using System;


namespace PeltaLin.Domain.Objects
{
    public static class PeltalinH5PaySyncPolicy
    {
        public static PeltalinH5PaySyncAction Evaluate(bool localTicketExists, bool cashierLoggedIn)
        {
            if (localTicketExists)
                return PeltalinH5PaySyncAction.SkipExistingTicket;

            return cashierLoggedIn
                ? PeltalinH5PaySyncAction.FetchAndWriteTicket
                : PeltalinH5PaySyncAction.StoreUntilCashierLogin;
        }

        public static bool ResolveFilterResult(PeltalinH5PaySyncAction action, Func<bool> fetchAndWriteTicket)
        {
            if (action != PeltalinH5PaySyncAction.FetchAndWriteTicket)
                return false;

            // Only the fetch action can yield true, and only when the callback exists and returns
            // true.
            return fetchAndWriteTicket != null && fetchAndWriteTicket();
        }
    }
}
