/*
 * Tracks which kitchen print-failure popup is showing and which task ids the user has ignored.
 * CanShow rejects blank or ignored ids; otherwise it records the id as current. IgnoreCurrent adds
 * that id to the ignored set, while CloseCurrent only clears it, so the same task can show again.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.MessageCenterModule.ViewModels.PrintHistory
{
    internal class KitchenPrintFailedPopupCoordinator
    {
        /// <summary>
        /// Case-insensitive, so "AB" and "ab" are one task. Nothing here ever removes an entry.
        /// </summary>
        private readonly HashSet<string> ignoredPrintTaskIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public string CurrentPrintTaskId { get; private set; }

        public bool CanShow(KitchenPrintFailedPopupRequest request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.PrintTaskId))
            {
                return false;
            }

            if (this.ignoredPrintTaskIds.Contains(request.PrintTaskId))
            {
                return false;
            }

            this.CurrentPrintTaskId = request.PrintTaskId;
            return true;
        }

        public void IgnoreCurrent()
        {
            if (string.IsNullOrWhiteSpace(this.CurrentPrintTaskId))
            {
                return;
            }

            this.ignoredPrintTaskIds.Add(this.CurrentPrintTaskId);
            this.CurrentPrintTaskId = null;
        }

        public void CloseCurrent()
        {
            this.CurrentPrintTaskId = null;
        }
    }
}
