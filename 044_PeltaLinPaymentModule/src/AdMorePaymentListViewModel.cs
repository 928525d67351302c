/*
 * Opens an advertisement web page from the payment view, with the browser window owned by the open
 * method-selection window. In refund mode only the refund-method window is checked, otherwise only
 * the payment-method window. A counter report for the ad is sent before the browser opens.
 */
namespace PeltaLin.PaymentModule
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.UIKit;
    using PeltaLin.UIKit.Controls;
    using System;

    public class AdMorePaymentListViewModel : AdViewModel
    {
        public AdMorePaymentListViewModel(PaymentPageViewModel paymentPageViewModel) : base(paymentPageViewModel, 10005)
        {
        }

        protected override void OnOpenAdWebPage(string url, double contentWidth, double contentHeight, PeltaLinWindowStartupLocation browserStartupLocation)
        {
            PaymentViewController controller = this.PaymentPageViewModel.Controller;
            // Stays zero, meaning no owner window, when the relevant selection service is null or
            // its window is closed.
            nint ownerHandle = IntPtr.Zero;

            if (this.PaymentPageViewModel.IsRefundMode)
            {
                // Both checks run before CurrentWindow is read, so a missing service or closed
                // window is never asked for a handle.
                if (controller.SelectRefundMethodWindowService != null && !controller.SelectRefundMethodWindowService.IsWindowClosed())
                {
                    ownerHandle = controller.SelectRefundMethodWindowService.CurrentWindow.GetHandle();
                }
            }
            else if (controller.SelectPaymentMethodWindowService != null && !controller.SelectPaymentMethodWindowService.IsWindowClosed())
            {
                ownerHandle = controller.SelectPaymentMethodWindowService.CurrentWindow.GetHandle();
            }

            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.AdInPaymentView, 1);

            controller.OpenBrowser(new WebPageInfo(url, new BrowserWindowSettings()
            {
                ContentWidth = contentWidth,
                ContentHeight = contentHeight,
                OwnerHandle = ownerHandle,
                WindowStartupLocation = browserStartupLocation
            }));
        }
    }
}
