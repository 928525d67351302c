using PeltaLin.Domain.Events;
using PeltaLin.PaymentModule.Views;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    // The payment window of a request: the payment page over the caller's window (its controller comes
    // from PaymentViewControllerFactory when the page loads). Kept in its own file so the module builds
    // while PaymentPage is left out.
    public partial class ModuleMain
    {
        partial void ShowPaymentPage(StoreOrderRequestPaymentArgs args, PaymentPageViewModel pageViewModel)
        {
            var page = new PaymentPage();
            page.DataReportCostCounter = args.DataReportCostCounter;
            page.SetPageData(pageViewModel);
            if (args.OwnerWindow != null)
            {
                page.Owner = args.OwnerWindow;
            }
            else if (args.OwnerHandle != System.IntPtr.Zero)
            {
                new System.Windows.Interop.WindowInteropHelper(page).Owner = args.OwnerHandle;
            }
            page.ShowDialog();
        }
    }
}
