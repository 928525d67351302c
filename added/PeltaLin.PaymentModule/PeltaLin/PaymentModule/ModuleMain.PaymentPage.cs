using System;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The payment page of a request: its controller (PaymentViewControllerFactory, over the caller's
    /// window) shows the page and the cashier pays there.
    /// </summary>
    public partial class ModuleMain
    {
        partial void ShowPaymentPage(IntPtr owner, PaymentPageViewModel pageViewModel)
        {
            var controller = PaymentViewControllerFactory.Create(owner);
            pageViewModel.Controller = controller;
            try
            {
                pageViewModel.PaymentPageLoaded();
                controller.ShowPaymentPage(pageViewModel);
            }
            finally
            {
                pageViewModel.OnPaymentPageClosed();
            }
        }
    }
}
