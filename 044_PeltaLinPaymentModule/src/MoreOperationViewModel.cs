/*
 * Builds the list of extra actions shown on the payment page as a read-only view over a private
 * collection of button and switch items. Each Set*Switch method reconciles one entry with its
 * condition, adding it when it is on and missing and removing it when it is off and present, so
 * calling it again never creates a duplicate. The constructor runs every reconciler once, then
 * subscribes to the payment settings view model so that later setting changes run the matching
 * reconciler. Button commands either raise a PaymentModuleEvent with a specific action or call
 * back into the payment page view model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.UIKit.WeakEventManagers;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 更多操作模型
    /// </summary>
    public class MoreOperationViewModel : ComponentViewModel
    {
        /// <summary>
        /// Kept in a field so the delegate lives as long as this view model; the listeners are
        /// registered through the UIKit weak event manager and hold only the wrapper built around
        /// this delegate.
        /// </summary>
        private readonly PropertyChangedEventHandler _propertyChangedEventHandler;
        /// <summary>
        /// Backing store for Items. Only the reconcilers change it, and any entry added after
        /// construction goes to the end of the list.
        /// </summary>
        private readonly ObservableCollection<MoreOperationItemViewModel> _items = new ObservableCollection<MoreOperationItemViewModel>();
        private bool _printMailTheQRCodeEnable;
        /// <summary>
        /// The page's calculation context, captured once in the constructor;
        /// PrintMailTheQRCodeEnable writes through to it.
        /// </summary>
        private PaymentCaculateContext _context;

        public MoreOperationViewModel(PaymentPageViewModel paymentPageViewModel)
            : base(paymentPageViewModel)
        {
            // Items wraps the same collection instance, so every later Add or Remove in the
            // reconcilers reaches bindings without Items being reassigned.
            Items = new ReadOnlyObservableCollection<MoreOperationItemViewModel>(_items);
            _context = paymentPageViewModel.Context;
            // Must exist before SetPrintPreOrderSwitch runs, because that method passes this
            // command to the button it creates.
            PrintPreOrderCommand = new ActionCommand(PrintPreOrder);

            // The call order here sets the initial order of the items, since each reconciler
            // appends.
            SetPrintPreOrderSwitch();
            SetDiscountRecommendedSwitch();
            SetResetPaymentSnapshotSwitch();
            SetPrintInvoiceQRCodeSwitch();
            SetPrintMailTheQRCodeSwitch();
            SetNotNeedRewardPointSwitch();

            // One handler instance serves all three registrations; it tells the properties apart
            // by PropertyName.
            _propertyChangedEventHandler = new PropertyChangedEventHandler(OnPaymentSettingsViewModelPropertyChanged);
            PropertyChangedEventManager.AddListener(paymentPageViewModel.PaymentSettingsViewModel, new PropertyChangedListener(_propertyChangedEventHandler), nameof(paymentPageViewModel.PaymentSettingsViewModel.IsOptionOfNoPointsForTicketEnabled));
            PropertyChangedEventManager.AddListener(paymentPageViewModel.PaymentSettingsViewModel, new PropertyChangedListener(_propertyChangedEventHandler), nameof(paymentPageViewModel.PaymentSettingsViewModel.IsPrintInvoiceQRCodeEnabled));
            PropertyChangedEventManager.AddListener(paymentPageViewModel.PaymentSettingsViewModel, new PropertyChangedListener(_propertyChangedEventHandler), nameof(paymentPageViewModel.PaymentSettingsViewModel.IsPrintPreOrderEnabled));
        }

        public ReadOnlyObservableCollection<MoreOperationItemViewModel> Items { get; private set; }

        /// <summary>
        /// Routes a settings change to the reconciler for that property. Any other property name
        /// falls through with no effect.
        /// </summary>
        private void OnPaymentSettingsViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PaymentPageViewModel.PaymentSettingsViewModel.IsPrintInvoiceQRCodeEnabled))
            {
                SetPrintInvoiceQRCodeSwitch();
            }
            else if (e.PropertyName == nameof(PaymentPageViewModel.PaymentSettingsViewModel.IsOptionOfNoPointsForTicketEnabled))
            {
                SetNotNeedRewardPointSwitch();
            }
            else if (e.PropertyName == nameof(PaymentPageViewModel.PaymentSettingsViewModel.IsPrintPreOrderEnabled))
            {
                SetPrintPreOrderSwitch();
            }
            else if (e.PropertyName == nameof(PaymentPageViewModel.PaymentSettingsViewModel.IsTicketPrintMailTheQRCodeEnable))
            {
                SetPrintMailTheQRCodeSwitch();
            }
            else if (e.PropertyName == nameof(PaymentPageViewModel.PaymentSettingsViewModel.IsDiscountRecommended))
            {
                SetDiscountRecommendedSwitch();
            }
        }

        /// <summary>
        /// The localized caption is the lookup key, so any other button with the same caption would
        /// be treated as this one.
        /// </summary>
        private void SetPrintPreOrderSwitch()
        {
            var caption = LocalizeExtensions.Localize("打印预结单");
            var buttonItem = _items.FirstOrDefault(o => o is MoreButtonItemViewModel && o.Caption == caption);
            if (PaymentPageViewModel.PaymentSettingsViewModel.IsPrintPreOrderEnabled)
            {
                if (buttonItem == null)
                    _items.Add(new MoreButtonItemViewModel(PaymentPageViewModel, caption, IconFont.Bimaidayin, PrintPreOrderCommand));
            }
            else
            {
                if (buttonItem != null)
                    _items.Remove(buttonItem);
            }
        }
        /// <summary>
        /// Depends only on the industry version and not on a setting, so it is evaluated once, from
        /// the constructor. Retail, Restaurant and Intelligent get the reset button; any other
        /// version has it removed if present.
        /// </summary>
        private void SetResetPaymentSnapshotSwitch()
        {
            var caption = LocalizeExtensions.Localize("重置");
            var buttonItem = _items.FirstOrDefault(o => o is MoreButtonItemViewModel && o.Caption == caption);

            if (PosClientContext.IndustryVersion == IndustryVersion.Retail ||
                PosClientContext.IndustryVersion == IndustryVersion.Restaurant ||
                PosClientContext.IndustryVersion == IndustryVersion.Intelligent)
            {
                if (buttonItem == null)
                    _items.Add(new MoreButtonItemViewModel(PaymentPageViewModel, caption, IconFont.Bimaidayin, ResetPaymentSnapshotCommand));
            }
            else
            {
                if (buttonItem != null)
                    _items.Remove(buttonItem);
            }
        }
        /// <summary>
        /// Follows the same caption-keyed add-or-remove rule as SetPrintPreOrderSwitch, driven by
        /// IsDiscountRecommended.
        /// </summary>
        private void SetDiscountRecommendedSwitch()
        {
            var caption = LocalizeExtensions.Localize("优惠推荐");
            var buttonItem = _items.FirstOrDefault(o => o is MoreButtonItemViewModel && o.Caption == caption);
            if (PaymentPageViewModel.PaymentSettingsViewModel.IsDiscountRecommended)
            {
                if (buttonItem == null)
                    _items.Add(new MoreButtonItemViewModel(PaymentPageViewModel, caption, IconFont.Bimaidayin, DiscountRecommendedCommand));
            }
            else
            {
                if (buttonItem != null)
                    _items.Remove(buttonItem);
            }
        }
        /// <summary>
        /// Switch items are found by their type rather than by caption, so there is at most one of
        /// each type.
        /// </summary>
        private void SetNotNeedRewardPointSwitch()
        {
            var notNeedRewardPointItemViewModel = _items.FirstOrDefault(o => o is NotNeedRewardPointSwitchItemViewModel);
            if (PaymentPageViewModel.PaymentSettingsViewModel.IsOptionOfNoPointsForTicketEnabled)
            {
                if (notNeedRewardPointItemViewModel == null)
                    _items.Add(new NotNeedRewardPointSwitchItemViewModel(PaymentPageViewModel));
            }
            else
            {
                if (notNeedRewardPointItemViewModel != null)
                    _items.Remove(notNeedRewardPointItemViewModel);
            }
        }
        /// <summary>
        /// Uses the same type-keyed reconcile as SetNotNeedRewardPointSwitch, here for the invoice
        /// QR code switch driven by IsPrintInvoiceQRCodeEnabled.
        /// </summary>
        private void SetPrintInvoiceQRCodeSwitch()
        {
            var notNeedRewardPointItemViewModel = _items.FirstOrDefault(o => o is PrintInvoiceQRCodeSwitchItemViewModel);
            if (PaymentPageViewModel.PaymentSettingsViewModel.IsPrintInvoiceQRCodeEnabled)
            {
                if (notNeedRewardPointItemViewModel == null)
                    _items.Add(new PrintInvoiceQRCodeSwitchItemViewModel(PaymentPageViewModel));
            }
            else
            {
                if (notNeedRewardPointItemViewModel != null)
                    _items.Remove(notNeedRewardPointItemViewModel);
            }
        }
        private void SetPrintMailTheQRCodeSwitch()
        {
            var PrintMailTheQRCodeItemViewModel = _items.FirstOrDefault(o => o is PrintMailTheQRCodeSwitchItemViewModel);
            if (PaymentPageViewModel.PaymentSettingsViewModel.IsTicketPrintMailTheQRCodeEnable)
            {
                if (PrintMailTheQRCodeItemViewModel == null)
                    _items.Add(new PrintMailTheQRCodeSwitchItemViewModel(PaymentPageViewModel));
            }
            else
            {
                if (PrintMailTheQRCodeItemViewModel != null)
                    _items.Remove(PrintMailTheQRCodeItemViewModel);
            }
        }


        public bool PrintMailTheQRCodeEnable
        {
            get { return _printMailTheQRCodeEnable; }
            // Updates the local field and the context flag together and notifies bindings even
            // when the value does not change.
            set
            {
                _printMailTheQRCodeEnable = value;
                _context.TicketPrintMailTheQRCodeEnable = value;
                RaiseNotifyPropertyChanged(nameof(PrintMailTheQRCodeEnable));
            }
        }

        public ICommand PrintPreOrderCommand { get; private set; }

        /// <summary>
        /// Creates a new args object and a new event object on each call; handling the printing is
        /// left to whatever receives the PrintPreOrder action.
        /// </summary>
        private void PrintPreOrder()
        {
            PaymentModuleArgs args = new PaymentModuleArgs(PaymentModuleEventAction.PrintPreOrder);
            PaymentModuleEvent paymentModuleEvent = new PaymentModuleEvent();
            paymentModuleEvent.RaiseEvent(args);
        }

        public ICommand DiscountRecommendedCommand
        {
            get
            {
                // Each read of this property returns a new command; executing it raises the
                // DiscountRecommended action in the same way that PrintPreOrder raises its action.
                return new ActionCommand((object obj) =>
                {
                    PaymentModuleArgs args = new PaymentModuleArgs(PaymentModuleEventAction.DiscountRecommended);
                    PaymentModuleEvent paymentModuleEvent = new PaymentModuleEvent();
                    paymentModuleEvent.RaiseEvent(args);
                });
            }
        }

        public ICommand ResetPaymentSnapshotCommand
        {
            get
            {
                // Delegates the reset to the page view model, so the snapshot logic lives there
                // and not in this list.
                return new ActionCommand((object obj) =>
                {
                    PaymentPageViewModel.ResetPaymentSnapshot();
                });
            }
        }
    }
}
