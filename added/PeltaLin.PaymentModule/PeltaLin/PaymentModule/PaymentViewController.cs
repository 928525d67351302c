using System;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The screen side of one payment page: the view models call it to show messages and to open and close
    /// the page's dialogs, so they never touch a window themselves. PaymentViewControllerFactory resolves it
    /// and calls Init with the payment window (or its owner handle). Written from its callers in this
    /// module; the dialogs of each screen component are in the PaymentViewController.*.cs files beside it.
    /// </summary>
    public partial class PaymentViewController
    {
        private readonly MessageController _messageController = new MessageController();

        /// <summary>The messages, alerts and loading windows of the payment window.</summary>
        public IMessageController MessageController => _messageController;

        public PaymentViewController()
        {
        }

        public PaymentViewController(INavigationWindowService paymentWindowService)
        {
            PaymentWindowService = paymentWindowService;
            _messageController.SetOwner(paymentWindowService);
        }

        /// <summary>The payment window's navigation service; null until the window is open.</summary>
        public INavigationWindowService PaymentWindowService { get; protected set; }

        /// <summary>The window service of the payment window (set by Init(IWindowService)).</summary>
        public IWindowService WindowService { get; private set; }

        public IntPtr OwnerHandle { get; private set; }

        public PaymentPageViewModel PaymentPageViewModel { get; set; }

        public void Init(IWindowService windowService)
        {
            if (windowService == null)
            {
                throw new ArgumentNullException(nameof(windowService));
            }
            WindowService = windowService;
            var win32 = windowService.GetWin32Window();
            Init(win32 != null ? win32.Handle : IntPtr.Zero);
        }

        public void Init(IntPtr owner)
        {
            OwnerHandle = owner;
            _messageController.SetOwner(owner);
        }

        /// <summary>Shows the message over the payment window; an empty message shows nothing.</summary>
        public virtual void ShowMessage(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            _messageController.Alert(msg);
        }

        public virtual void ShowErrorToast(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            _messageController.Toast(msg);
        }

        /// <summary>Closes the payment window (after paying, or when the cashier leaves the page).</summary>
        public void ClosePaymentMainWindow()
        {
            if (PaymentWindowService != null && !PaymentWindowService.IsWindowClosed())
            {
                PaymentWindowService.CloseWindow();
            }
            else
            {
                WindowService?.Close();
            }
        }

        /// <summary>
        /// Shows <paramref name="page"/> as a dialog over the payment window (or over the owner when the
        /// window is not open) and returns its result; the caller keeps the page to close it later.
        /// </summary>
        protected bool? ShowDialog(WindowPage page)
        {
            if (PaymentWindowService != null && !PaymentWindowService.IsWindowClosed())
            {
                return PaymentWindowService.ShowChildWindow(page, true);
            }
            return NavigationWindowService.ShowDialogWindow(page, OwnerHandle);
        }

        protected static void CloseDialog<TPage>(ref TPage page) where TPage : WindowPage
        {
            page?.CloseWindow();
            page = null;
        }

        /// <summary>Called when a payment method was selected; the simple payment page shows its own page for some.</summary>
        protected virtual void OnSelectPayment(PaymentViewModel paymentViewModel)
        {
        }
    }
}
