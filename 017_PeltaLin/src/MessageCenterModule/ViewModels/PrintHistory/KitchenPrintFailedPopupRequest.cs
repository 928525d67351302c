/*
 * Carries the ready-made texts a kitchen print-failure popup displays, plus the task id the
 * coordinator keys on and a count of pending failures.
 */
namespace PeltaLin.MessageCenterModule.ViewModels.PrintHistory
{
    internal class KitchenPrintFailedPopupRequest
    {
        public string PrintTaskId { get; set; }

        public string Title { get; set; }

        public string DeviceName { get; set; }

        public string TableInfo { get; set; }

        public string OrderTimeText { get; set; }

        public string FailedProductsTitle { get; set; }

        public string FailedProductsText { get; set; }

        public string FailureReasonText { get; set; }

        public int PendingFailedCount { get; set; }
    }
}
