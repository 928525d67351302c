/*
 * Code-behind for a ticket operation bar that works on the TicketPageViewModel3 in its
 * DataContext. While loaded, it watches the host window's Closing event, and on any close that was
 * not confirmed it clears the selected ticket. In the restaurant industry version it also
 * registers shortcut key previews for up to five ticket operations on the window. Those previews
 * are removed on unload and rebuilt when the DataContext changes. A partial refund, started by
 * button or shortcut, is checked with CanExecuteOperation first; if the check fails, its message
 * is shown instead.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Services;
using PeltaLin.TicketModule.Views;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.TicketModule.Views
{
    public partial class DefaultTicketOperationBarView
    {
        private Window _window;

        /// <summary>
        /// Only ConfirmClick sets this to Yes, which lets the closing handler tell a confirmed
        /// close from any other close.
        /// </summary>
        private MessageBoxResult DialogResult;

        /// <summary>
        /// Holds the previews added to _shortcutKeyOwner so they can later be removed from that
        /// same window.
        /// </summary>
        private readonly List<ShortcutKeyInfo> _shortcutKeyInfos = new List<ShortcutKeyInfo>();

        private Window _shortcutKeyOwner;

        public DefaultTicketOperationBarView()
        {
            InitializeComponent();
            DataContextChanged += DefaultTicketOperationBarViewDataContextChanged;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            _window = Window.GetWindow(this);
            if (_window != null)
            {
                // Removing the handler before adding it keeps one subscription when OnLoaded runs
                // again for the same window.
                _window.Closing -= WindowClosingHandler;
                _window.Closing += WindowClosingHandler;
            }

            RegisterOperationShortcutKeys();
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            // Shortcuts are removed through _shortcutKeyOwner, which is tracked separately from
            // _window.
            UnregisterOperationShortcutKeys();

            if (_window != null)
            {
                _window.Closing -= WindowClosingHandler;
                _window = null;
            }
        }

        private void DefaultTicketOperationBarViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Before load, OnLoaded does the registration, so only DataContext changes after load
            // need to rebuild the shortcuts here.
            if (IsLoaded)
            {
                RegisterOperationShortcutKeys();
            }
        }

        private void WindowClosingHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancel, or closing the window any other way, leaves DialogResult unset to Yes, so
            // the selected ticket is cleared.
            if (DialogResult != MessageBoxResult.Yes && TicketPageViewModel?.CurrentTicketSelector != null)
            {
                TicketPageViewModel.CurrentTicketSelector.CurrentTicket = null;
            }
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            DialogResult = MessageBoxResult.Yes;
            CloseWindow();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void PartialRefundClick(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.DataContext is TicketReturnPartialProductViewModel operationViewModel)
            {
                ExecutePartialRefund(operationViewModel);
            }
        }

        private void ExecutePartialRefund(TicketReturnPartialProductViewModel vm)
        {
            if (vm != null)
            {
                string message = string.Empty;
                // If the check fails, the message goes through the view model's MessageController
                // and Execute is not called.
                if (!vm.CanExecuteOperation(out message))
                {
                    vm.MessageController.Alert(message);
                    return;
                }
                vm.Execute();
            }
        }


        private void RegisterOperationShortcutKeys()
        {
            // Clearing first means repeated calls from OnLoaded or a DataContext change never add
            // duplicate previews.
            UnregisterOperationShortcutKeys();
            if (PosClientContext.IndustryVersion != IndustryVersion.Restaurant)
            {
                return;
            }
            // The owner is stored so that unregistering removes the previews from the window they
            // were added to.
            _shortcutKeyOwner = Window.GetWindow(this);
            if (_shortcutKeyOwner == null || TicketPageViewModel == null)
            {
                return;
            }
            foreach (TicketOperationViewModel operation in GetShortcutKeyOperations())
            {
                ShortcutKeyInfo info = CreateShortcutKeyInfo(operation);
                if (info != null)
                {
                    _shortcutKeyInfos.Add(info);
                    _shortcutKeyOwner.AddShortcutKeyPreview(info);
                }
            }
        }

        private void UnregisterOperationShortcutKeys()
        {
            if (_shortcutKeyOwner != null)
            {
                // Previews are removed only when an owner is set, but the list is cleared in every
                // case.
                _shortcutKeyInfos.ForEach(o => _shortcutKeyOwner.RemoveShortcutKeyPreview(o));
                _shortcutKeyOwner = null;
            }

            _shortcutKeyInfos.Clear();
        }

        private IEnumerable<TicketOperationViewModel> GetShortcutKeyOperations()
        {
            // Any of these can be null, either because the page view model is missing or because a
            // property is unset. CreateShortcutKeyInfo returns null for them, and the registration
            // loop skips them.
            yield return TicketPageViewModel?.TicketReturnPartialProductViewModel;
            yield return TicketPageViewModel?.TicketReverseViewModel;
            yield return TicketPageViewModel?.TicketRefundOrderViewModel;
            yield return TicketPageViewModel?.TicketInfoUpdateViewModel;
            yield return TicketPageViewModel?.TicketPrintViewModel;
        }

        private ShortcutKeyInfo CreateShortcutKeyInfo(TicketOperationViewModel operation)
        {
            if (operation?.ShortcutKey == null)
            {
                return default(ShortcutKeyInfo);
            }

            // A partial refund needs only visibility to be enabled and runs through
            // ExecutePartialRefund, so a failed check still shows its message. Other operations
            // also need CanExecute and run their ExecuteCommand.
            if (operation is TicketReturnPartialProductViewModel refundOperation)
            {
                return new ShortcutKeyInfo(operation.ShortcutKey,
                    () => operation.IsVisible,
                    () => ExecutePartialRefund(refundOperation));
            }

            return new ShortcutKeyInfo(operation.ShortcutKey,
                () => operation.IsVisible && operation.CanExecute,
                () => operation.ExecuteCommand.Execute(null));
        }

        /// <summary>
        /// This is null when DataContext is not a TicketPageViewModel3, which stops shortcut
        /// registration and the closing cleanup.
        /// </summary>
        private TicketPageViewModel3 TicketPageViewModel => DataContext as TicketPageViewModel3;
    }
}
