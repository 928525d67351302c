/*
 * Rules for pending stocktaking documents. They detect a pending discard record, give the 90-day
 * discard query window, choose which pending type opens by default, and apply the skip-today
 * filter. Pending types combine as flags, and GetDefaultOpenType checks them in a fixed order of
 * priority.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public static class StocktakingPendingDocumentPolicy
    {
        public const int PendingDiscardInventoryStatus = 1;

        public const int DiscardInventoryQueryDays = 90;

        public static bool IsPendingDiscardInventory(DiscardInventoryVo discardInventory)
        {
            return discardInventory != null && discardInventory.status == PendingDiscardInventoryStatus;
        }

        public static DateTime GetDiscardInventoryQueryStartTime(DateTime now)
        {
            return now.AddDays(-DiscardInventoryQueryDays);
        }

        public static StocktakingPendingDocumentType GetDefaultOpenType(StocktakingPendingDocumentType pendingTypes)
        {
            // The order is Acceptance, then DiscardInventory, then StockFlow. For example,
            // DiscardInventory combined with StockFlow opens DiscardInventory. Each "&" test
            // requires all bits of that flag to be set.
            if ((pendingTypes & StocktakingPendingDocumentType.Acceptance) == StocktakingPendingDocumentType.Acceptance)
            {
                return StocktakingPendingDocumentType.Acceptance;
            }

            if ((pendingTypes & StocktakingPendingDocumentType.DiscardInventory) == StocktakingPendingDocumentType.DiscardInventory)
            {
                return StocktakingPendingDocumentType.DiscardInventory;
            }

            if ((pendingTypes & StocktakingPendingDocumentType.StockFlow) == StocktakingPendingDocumentType.StockFlow)
            {
                return StocktakingPendingDocumentType.StockFlow;
            }

            return StocktakingPendingDocumentType.None;
        }

        public static bool HasPendingDocument(StocktakingPendingDocumentType pendingTypes)
        {
            return pendingTypes != StocktakingPendingDocumentType.None;
        }

        public static bool ShouldHideBySkipToday(DateTime documentTime, DateTime now, bool skipToday)
        {
            // Compares calendar dates only, so with skipToday set a document from any time of the
            // current day is hidden.
            return skipToday && documentTime.Date == now.Date;
        }
    }
}
