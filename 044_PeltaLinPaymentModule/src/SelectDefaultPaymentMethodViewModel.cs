/*
 * Chooses which payment method is selected automatically when the payment page opens, and may
 * offer to make a frequently used method the default. The constructor builds a
 * SelectDefaultPaymentMethodService from the visible payments and keeps the view models the
 * service marks as eligible. TrySelectDefaultPaymentMethod tries the context's requested method
 * first. It then follows a system setting: either only the locally saved default, or a chain of
 * selectable, deposit, stored-value-card and saved-default attempts.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    public class SelectDefaultPaymentMethodViewModel : Bindable
    {
        /// <summary>
        /// The look-back window, in days, passed to every recommendation call on the service.
        /// </summary>
        const int RECENTDAYS = 3;
        public bool IsEnabled { get; set; } = true;
        ObservableCollection<PaymentViewModel> _paymentsCanBeSelectedByDefault = new ObservableCollection<PaymentViewModel>();
        SelectDefaultPaymentMethodService _selectDefaultPaymentMethodService;
        PaymentPageViewModel _paymentPageViewModel;
        PaymentCaculateContext _context;
        /// <summary>
        /// Static, so all instances share it: once a recommendation has been shown, no later page
        /// in the same process shows another.
        /// </summary>
        static bool _hasRecommended;

        internal SelectDefaultPaymentMethodViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
        {
            if (paymentPageViewModel == null)
            {
                throw new ArgumentNullException(nameof(paymentPageViewModel));
            }
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            PaymentsCanBeSelectedByDefault = new ReadOnlyObservableCollection<PaymentViewModel>(_paymentsCanBeSelectedByDefault);
            _paymentPageViewModel = paymentPageViewModel;
            _context = context;
            var visiblePayments = _paymentPageViewModel.VisiblePayments.Select(item => item.Payment);
            _selectDefaultPaymentMethodService = new SelectDefaultPaymentMethodService(visiblePayments);

            // Eligible payments are matched back to their view models by reference, and any
            // payment without a visible view model is dropped.
            var items = _selectDefaultPaymentMethodService.GetPaymentsCanBeSelectedByDefault();
            foreach (var item in items)
            {
                var paymentItem = _paymentPageViewModel.VisiblePayments.FirstOrDefault(payment => payment.Payment == item);
                if (paymentItem != null)
                {
                    _paymentsCanBeSelectedByDefault.Add(paymentItem);
                }
            }
        }

        public void TryRecommendSetDefaultPaymentMethod()
        {
            if (_hasRecommended || !_selectDefaultPaymentMethodService.NeedRecommendSetDefaultPaymentMethod(RECENTDAYS))
            {
                return;
            }
            var item = _selectDefaultPaymentMethodService.GetFrequentlyUsedPaymentMethod(RECENTDAYS);
            if (item == null)
            {
                return;
            }
            var controller = this._paymentPageViewModel?.Controller;
            if (controller == null)
            {
                return;
            }
            // The flag and the recommendation time are recorded before the dialog opens, so the
            // recommendation counts as shown however the dialog ends.
            _hasRecommended = true;
            _selectDefaultPaymentMethodService.RecordRecommendSetDefaultPaymentMethodTime(DateTime.Now);
            controller.OpenRecommendSetPaymentMethodDialog(item, RECENTDAYS);
        }

        public bool TrySelectDefaultPaymentMethod()
        {
            if (!IsEnabled)
            {
                Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddDescriptionTag("禁用.默认选中支付方式"));
                return false;
            }
            //Context 指定默认选中的支付方式具有最高优先级
            if (!TrySelectDefaultPaymentMethodInContext())
            {
                // The context's method wins only if it is both requested and selected
                // successfully; otherwise the system setting decides which path runs.
                var repository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // A missing setting reads as "0", which takes the multi-step chain below.
                var datum = repository.GetValue(SystemSettingKey.UseDefaultSelectPaymentMethodFirst, "0");
                // With the setting on, only the saved default is tried, and its failure ends the
                // whole selection.
                if (datum == "1")
                {
                    if (!TrySelectDefaultPaymentMethodInLocalSettings())
                    {
                        Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddDescriptionTag("失败.默认选中支付方式").AddMessage("启用：UseDefaultSelectPaymentMethodFirst"));
                        return false;
                    }
                }
                else
                {
                    // The attempts short-circuit, so the first one that succeeds stops the rest.
                    if (!TrySelectDefaultSelectablePayments() &&
                        !TrySelectDepositPaymentMethod() &&
                        !TrySelectStoredValueCardPaymentIfCustomerIsSelected() &&
                        !TrySelectDefaultPaymentMethodInLocalSettings())
                    {
                        Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddDescriptionTag("失败.默认选中支付方式"));
                        return false;
                    }
                }
            }
            return true;
        }

        bool TrySelectDefaultSelectablePayments()
        {
            // Visible payments are tried in order, and the first one whose TrySelect succeeds is
            // kept.
            var payments = _paymentPageViewModel.VisiblePayments.OfType<IPaymentDefaultSelectable>().ToList();
            if (payments != null && payments.Any())
            {
                foreach (var item in payments)
                {
                    if (item.TrySelect())
                    {
                        Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddDescriptionTag("IPaymentDefaultSelectable.默认选中支付方式").AddMessage($"{(item as PaymentViewModel)?.PaymentName}({(item as PaymentViewModel)?.PaymentCode})"));
                        return true;
                    }
                }
            }
            return false;
        }

        bool TrySelectDepositPaymentMethod()
        {
            var payment = _paymentPageViewModel.VisiblePayments.OfType<DepositPaymentViewModel>().FirstOrDefault();
            if (payment != null)
            {
                // Selection needs at least one prefetched deposit with a positive balance and a
                // non-empty item list after SetDepositItems; the log line is written before that
                // last check.
                var deposits = _paymentPageViewModel.PrefetchService?.GetDeposits();
                if (deposits != null)
                {
                    if (deposits.Any(o => o.balance > decimal.Zero))
                    {
                        Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddDescriptionTag("订金.默认选中支付方式").AddMessage($"{payment.PaymentName}({payment.PaymentCode})"));
                        //初始化界面
                        payment.SetDepositItems(deposits);
                        if (payment.DepositItems.Any())
                        {
                            return payment.SelectPayment();
                        }
                    }
                }
            }
            return false;
        }

        bool TrySelectDefaultPaymentMethodInContext()
        {
            if (_context.DefaultSelectPayment.HasValue)
            {
                // Only payments in the eligible list are considered, so a context code for a
                // visible but ineligible method selects nothing.
                var item = this.PaymentsCanBeSelectedByDefault.FirstOrDefault(o => o.PaymentCode == _context.DefaultSelectPayment.Value);
                if (item != null)
                {
                    Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddDescriptionTag("Context.默认选中支付方式").AddMessage($"{item.PaymentName}({item.PaymentCode})"));
                    return item.SelectPayment();
                }
            }
            return false;
        }

        bool TrySelectDefaultPaymentMethodInLocalSettings()
        {
            var defaultPayment = _selectDefaultPaymentMethodService.DefaultSelectPaymentMethod;
            if (defaultPayment != null)
            {
                var item = this.PaymentsCanBeSelectedByDefault.FirstOrDefault(o => o.PaymentCode == defaultPayment.GetPaymentCode());
                if (item != null)
                {
                    // Nothing is selected unless the controller has a payment window service.
                    if (_paymentPageViewModel?.Controller?.PaymentWindowService == null) return false;
                    Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddDescriptionTag("SystemSetting.默认选中支付方式").AddMessage($"{item.PaymentName}({item.PaymentCode})"));
                    if (item is IPaymentAutoSelectable)
                    {
                        (item as IPaymentAutoSelectable).AutoSelect();
                    }
                    else
                    {
                        // Example: with a payable amount of 100, GetPaidAmount returning 100 and
                        // other payments already selected, the remainder is 0 and nothing is
                        // selected; with no selections present it still selects.
                        var remainAmount = _paymentPageViewModel.Context.PayableAmount - _paymentPageViewModel.GetPaidAmount(item, true);
                        if (_paymentPageViewModel.SelectedPayments.Any() && remainAmount <= decimal.Zero)
                        {
                            return false;
                        }
                        return item.SelectPayment();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 选择储值卡支付，如果满足下面条件：
        /// 1、未指定默认支付方式或者默认指定的支付方式无效。
        /// 2、应付金额大于零。
        /// 3、会员可用储值余额大于零。
        /// </summary>
        bool TrySelectStoredValueCardPaymentIfCustomerIsSelected()
        {
            // Stops when there is nothing to pay or the context already holds a selected payment.
            if (_paymentPageViewModel.PayableAmount <= decimal.Zero || (_context.SelectedPayments != null && _context.SelectedPayments.Any()))
            {
                return false;
            }
            if (_context.Customer == null || _context.Customer.UId == 0)
            {
                return false;
            }
            var storedValueCardBalance = _context.Customer.GetCardMoney();
            if (storedValueCardBalance > decimal.Zero)
            {
                var payment = _paymentPageViewModel.VisiblePayments.OfType<StoredValueCardPaymentViewModel>().FirstOrDefault();
                if (payment != null)
                {
                    if (_paymentPageViewModel?.Controller?.PaymentWindowService == null) return false;
                    // The customer UId goes into the log Base64-encoded rather than as plain
                    // digits.
                    Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddDescriptionTag("会员.默认选中支付方式").AddMessage($"{payment.PaymentName}({payment.PaymentCode})({Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(_context.Customer.UId.ToString()))})"));
                    payment.SelectPayment();
                    // Reports success once SelectPayment has been called, whatever that call
                    // returns.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A read-only view over the private list, which is filled only in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<PaymentViewModel> PaymentsCanBeSelectedByDefault { get; private set; }
    }
}
