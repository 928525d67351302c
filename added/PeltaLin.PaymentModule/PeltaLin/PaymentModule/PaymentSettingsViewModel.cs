using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The payment page's settings (print mode, keyboard, the switches of the "more" panel and the
    /// order discount rates), read from and saved through the payment settings service; the switches
    /// that concern the order are also set on the order being paid. Held in no part: written from its
    /// callers (MoreOperationViewModel, the entrance controls, PaymentDetailView, SelectCustomerPage,
    /// the discount pages, DefaultRefundProcess).
    /// </summary>
    public class PaymentSettingsViewModel : ComponentViewModel
    {
        private PaymentSettings _settings;
        private bool _isPrintInvoiceQRCodeEnabled;
        private bool _isOptionOfNoPointsForTicketEnabled;
        private bool _isTicketPrintMailTheQRCodeEnable;
        private EditDiscountRateViewModel _editDiscountRateViewModel;

        public PaymentSettingsViewModel(PaymentPageViewModel paymentPageViewModel) : base(paymentPageViewModel)
        {
            Load();
            SaveCommand = new ActionCommand(() => Save());
        }

        private IPaymentSettingsService SettingsService => ObjectsContainer.GetObject<IPaymentSettingsService>(false);

        private PaymentCaculateContext Context => PaymentPageViewModel.Context;

        /// <summary>Raised when the settings were saved.</summary>
        public event EventHandler<SettingsChangedEventArgs> SettingsChanged;

        public PaymentSettings Settings => _settings;

        public PrintTicketMode CurrentPrintTicketMode
        {
            get { return _settings.CurrentPrintTicketMode; }
            set { _settings.CurrentPrintTicketMode = value; RaiseNotifyPropertyChanged(nameof(CurrentPrintTicketMode)); }
        }

        public bool IsKeyboardEnabled
        {
            get { return _settings.IsKeyboardEnabled; }
            set { _settings.IsKeyboardEnabled = value; RaiseNotifyPropertyChanged(nameof(IsKeyboardEnabled)); }
        }

        public bool ShowGroupMeal => _settings.ShowGroupMeal;

        /// <summary>Print the order as a pre-order (kitchen) ticket as well.</summary>
        public bool IsPrintPreOrderEnabled
        {
            get { return Context?.IsPrintPreOrderEnabled == true; }
            set { if (Context != null) { Context.IsPrintPreOrderEnabled = value; } RaiseNotifyPropertyChanged(nameof(IsPrintPreOrderEnabled)); }
        }

        /// <summary>Use the recommended discounts of the order.</summary>
        public bool IsDiscountRecommended
        {
            get { return Context?.IsDiscountRecommended == true; }
            set { if (Context != null) { Context.IsDiscountRecommended = value; } RaiseNotifyPropertyChanged(nameof(IsDiscountRecommended)); }
        }

        public bool IsPrintInvoiceQRCodeEnabled
        {
            get { return _isPrintInvoiceQRCodeEnabled; }
            set { _isPrintInvoiceQRCodeEnabled = value; RaiseNotifyPropertyChanged(nameof(IsPrintInvoiceQRCodeEnabled)); }
        }

        /// <summary>The order earns the member no points.</summary>
        public bool IsOptionOfNoPointsForTicketEnabled
        {
            get { return _isOptionOfNoPointsForTicketEnabled; }
            set { _isOptionOfNoPointsForTicketEnabled = value; RaiseNotifyPropertyChanged(nameof(IsOptionOfNoPointsForTicketEnabled)); }
        }

        public bool IsTicketPrintMailTheQRCodeEnable
        {
            get { return _isTicketPrintMailTheQRCodeEnable; }
            set { _isTicketPrintMailTheQRCodeEnable = value; RaiseNotifyPropertyChanged(nameof(IsTicketPrintMailTheQRCodeEnable)); }
        }

        /// <summary>The order discount rates the cashier picks from (and edits).</summary>
        public EditDiscountRateViewModel EditDiscountRateViewModel => _editDiscountRateViewModel ?? (_editDiscountRateViewModel = new EditDiscountRateViewModel(this));

        public ICommand SaveCommand { get; }

        private void Load()
        {
            _settings = SettingsService?.GetSettings() ?? new PaymentSettings();
            _isPrintInvoiceQRCodeEnabled = _settings.IsTicketPrintInvoiceQRCodeEnable;
            _isOptionOfNoPointsForTicketEnabled = _settings.IsOptionOfNoPointsForTicketEnabled;
            _isTicketPrintMailTheQRCodeEnable = _settings.IsTicketPrintMailTheQRCodeEnable;
        }

        /// <summary>Saves the settings (refused ones are told to the cashier) and reports the change.</summary>
        public bool Save()
        {
            var service = SettingsService;
            if (service == null)
            {
                return false;
            }
            string msg;
            if (!service.IsSettingsValid(_settings, out msg))
            {
                Controller?.ShowMessage(msg);
                return false;
            }
            if (!service.SaveSettings(_settings))
            {
                return false;
            }
            SettingsChanged?.Invoke(this, new SettingsChangedEventArgs(_settings));
            return true;
        }
    }
}
