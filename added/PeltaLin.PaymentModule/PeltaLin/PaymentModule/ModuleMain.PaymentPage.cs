using System;
using System.Windows.Interop;
using PeltaLin.PaymentModule.Views;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The payment page of a request: the module's checkout window (044 Views/PaymentPage) over the
    /// caller's window; the window attaches its controller, loads the page and closes it
    /// (PaymentWindowBase), and the cashier pays there.
    /// </summary>
    public partial class ModuleMain
    {
        partial void ShowPaymentPage(IntPtr owner, PaymentPageViewModel pageViewModel)
        {
            var page = new PaymentPage();
            page.SetPageData(pageViewModel);
            if (owner != IntPtr.Zero)
            {
                new WindowInteropHelper(page).Owner = owner;
            }
            page.ShowDialog();
        }
    }
}
