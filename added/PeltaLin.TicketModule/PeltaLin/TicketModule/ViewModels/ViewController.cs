using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PeltaLin.TicketModule.Models;
using PeltaLin.TicketModule.Views;
using PeltaLin.TicketModule.Views.TicketRefundRemark;
using PeltaLin.UIKit.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;
using Frame = System.Windows.Controls.Frame;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// Opens the ticket history's dialogs for its operations (TicketPageViewModel3 gives one to
    /// each operation): the return, replace, detail, update, reprint, refund-confirm and
    /// refund-remark pages, each over the window the history runs in. Held in no part; written
    /// from its callers, shaped like the other modules' view controllers.
    /// </summary>
    internal class ViewController
    {
        private ReturnProductPage _returnProductPage;

        /// <summary>
        /// The active window of the application, which the dialogs are shown over.
        /// </summary>
        private static Window OwnerWindow
        {
            get
            {
                return Application.Current?.Windows.OfType<Window>().FirstOrDefault(o => o.IsActive)
                    ?? Application.Current?.MainWindow;
            }
        }

        /// <summary>
        /// Closes the window that shows the ticket history.
        /// </summary>
        internal void CloseHistoricalTicketPage()
        {
            var window = Application.Current?.Windows.OfType<Window>()
                .FirstOrDefault(o => FindPage<HistoricalTicketPage>(o) != null);
            window?.Close();
        }

        /// <summary>
        /// Shows the partial-return page for the operation; returns when it is closed.
        /// </summary>
        internal void ShowReturnProductView(TicketReturnPartialProductViewModel viewModel)
        {
            _returnProductPage = new ReturnProductPage();
            _returnProductPage.SetPageData(viewModel);
            try
            {
                NavigationWindowService.ShowDialogWindow(_returnProductPage, OwnerWindow);
            }
            finally
            {
                _returnProductPage = null;
            }
        }

        internal void CloseReturnProductView()
        {
            _returnProductPage?.CloseWindow();
        }

        /// <summary>
        /// Lets the cashier pick the returned products of an exchange; true when confirmed.
        /// </summary>
        internal bool ShowSelectReturnProductDialog(TicketReplaceProductViewModel viewModel)
        {
            var page = new SelectReturnedProductPage();
            page.SetPageData(viewModel);
            NavigationWindowService.ShowDialogWindow(page, OwnerWindow);
            return page.DialogResult == MessageBoxResult.OK;
        }

        internal void ShowReplaceProductView(TicketReplaceProductViewModel viewModel)
        {
            var page = new ReplaceProductPage();
            page.SetPageData(viewModel);
            NavigationWindowService.ShowDialogWindow(page, OwnerWindow);
        }

        internal void ShowTicketDetailView(TicketViewModel3 ticketViewModel)
        {
            NavigationWindowService.ShowDialogWindow(new TicketDetailPage { DataContext = ticketViewModel }, OwnerWindow);
        }

        internal void ShowUpdateTicketInfoPage(TicketInfoUpdateViewModel viewModel)
        {
            var page = new UpdateTicketInfoPage();
            page.SetPageData(viewModel);
            NavigationWindowService.ShowDialogWindow(page, OwnerWindow);
        }

        /// <summary>
        /// Asks which reprint to make; None when the cashier cancels.
        /// </summary>
        internal TicketPrintTypes ShowPrintTicketOptionPage(bool showTicketQRCode, bool showLabelPrint, bool showKitchenPrint)
        {
            var window = new PrintTicketPage(showTicketQRCode, showKitchenPrint, showLabelPrint)
            {
                Owner = OwnerWindow
            };
            window.ShowDialog();
            return window.PrintType;
        }

        /// <summary>
        /// Shows what is refunded to which payment; true when the cashier goes on.
        /// </summary>
        internal bool ShowConfirmRefundInfoView(IEnumerable<PendingRefundPayment> pendingRefundPayments)
        {
            var page = new ConfirmRefundInfoPage(pendingRefundPayments);
            NavigationWindowService.ShowDialogWindow(page, OwnerWindow);
            return page.ContinueRefund;
        }

        /// <summary>
        /// Asks for the refund remark; OK when it is confirmed.
        /// </summary>
        internal MessageBoxResult ShowTicketRefundRemarkPage(TicketRefundRemarkViewModel viewModel)
        {
            var page = new TicketRefundRemarkPage(viewModel);
            NavigationWindowService.ShowDialogWindow(page, OwnerWindow);
            return page.DialogResult;
        }

        private static T FindPage<T>(Window window) where T : WindowPage
        {
            return (window?.Content as Frame)?.Content as T ?? window?.Content as T;
        }
    }
}
