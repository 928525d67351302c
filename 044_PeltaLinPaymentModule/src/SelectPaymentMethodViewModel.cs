/*
 * Backs the page where payment methods are chosen: it holds the visible method list and decides
 * whether one or several payments may be selected at once. PaymentModeSwitchPolicy is the
 * governing state; its setter forces the mode for SingleOnly or MultiOnly, and the two derived
 * flags follow from it. ChangePaymentMode makes every mode change, trimming the page's selected
 * payments when moving to single mode. OnPageLoaded must run to fill PaymentMethods.
 */
using PeltaLin.Core;
using PeltaLin.PaymentModule.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 选择支付方式Page的ViewModel
    /// </summary>
    public class SelectPaymentMethodViewModel: Bindable
    {
        string _caption;
        /// <summary>
        /// 选择支付方式
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                RaiseNotifyPropertyChanged("Caption");
            }
        }

        readonly ObservableCollection<PaymentViewModel> _paymentMethods = new ObservableCollection<PaymentViewModel>();

        /// <summary>
        /// 支付方式列表
        /// </summary>
        public ReadOnlyObservableCollection<PaymentViewModel> PaymentMethods { get;}

        /// <summary>
        /// 切换支付模式的命令
        /// </summary>
        public ICommand ChangePaymentModeCommand { get; private set; }

        /// <summary>
        /// 是否允许启用多支付方式
        /// </summary>
        public bool AllowEnableMultiPaymentMode
        {
            get
            {
                return PaymentModeSwitchPolicy != PaymentModeSwitchPolicy.SingleOnly;
            }
            set
            {//这个是为了兼容另一个属性设置操作，只Setter是为了避免UI报错
                // Under MultiOnly the incoming value is ignored and notifications are raised
                // anyway, so a bound control reverts to the unchanged value; otherwise true maps
                // to CanSwitch and false to SingleOnly.
                if (PaymentModeSwitchPolicy == PaymentModeSwitchPolicy.MultiOnly)
                {
                    RaiseNotifyPropertyChanged(nameof(AllowEnableMultiPaymentMode));
                    RaiseNotifyPropertyChanged(nameof(CanSwitchPaymentMode));
                    return;
                }
                PaymentModeSwitchPolicy = value ? PaymentModeSwitchPolicy.CanSwitch : PaymentModeSwitchPolicy.SingleOnly;
            }
        }

        PaymentModeSwitchPolicy _paymentModeSwitchPolicy;

        /// <summary>
        /// 切换支付模式策略
        /// </summary>
        public PaymentModeSwitchPolicy PaymentModeSwitchPolicy
        {
            get { return _paymentModeSwitchPolicy; }
            set
            {
                // An unchanged value skips both the forced mode change and the notifications.
                if (_paymentModeSwitchPolicy == value)
                {
                    return;
                }

                _paymentModeSwitchPolicy = value;
                //强制改变显示模式
                if (_paymentModeSwitchPolicy == PaymentModeSwitchPolicy.SingleOnly)
                {
                    // The field is set first because ChangePaymentMode branches on the policy. The
                    // return value is ignored here, so if more than one auto-cost payment is
                    // selected under SingleOnly, the mode stays as it was.
                    ChangePaymentMode(true);
                }
                else if (_paymentModeSwitchPolicy == PaymentModeSwitchPolicy.MultiOnly)
                {
                    ChangePaymentMode(false);
                }

                RaiseNotifyPropertyChanged(nameof(PaymentModeSwitchPolicy));
                RaiseNotifyPropertyChanged(nameof(AllowEnableMultiPaymentMode));
                RaiseNotifyPropertyChanged(nameof(CanSwitchPaymentMode));
            }
        }

        /// <summary>
        /// 是否可以切换支付方式
        /// </summary>
        public bool CanSwitchPaymentMode
        {
            get
            {
                return PaymentModeSwitchPolicy == PaymentModeSwitchPolicy.CanSwitch;
            }
        }

        /// <summary>
        /// Starts in single mode; afterwards only ChangePaymentMode assigns it.
        /// </summary>
        bool useSinglePaymentMode = true;
        /// <summary>
        /// 是否使用单支付模式
        /// </summary>
        public bool UseSinglePaymentMode
        {
            get { return useSinglePaymentMode; }
            private set
            {              
                useSinglePaymentMode = value;
                RaiseNotifyPropertyChanged(nameof(UseSinglePaymentMode));
            }
        }

        PaymentPageViewModel _paymentPageViewModel;
        /// <summary>
        /// 选择支付方式页面的数据
        /// </summary>
        public PaymentPageViewModel PaymentPageViewModel
        {
            get { return _paymentPageViewModel; }
            private set
            {
                _paymentPageViewModel = value;
                RaiseNotifyPropertyChanged(nameof(PaymentPageViewModel));
            }
        }

        int _currentPageIndex;
        internal int CurrentPageIndex { 
            get => _currentPageIndex;
            // Negative indexes are stored as 0, so setting -3 leaves the index at 0.
            set => _currentPageIndex = value < 0 ? 0 : value;
        }

        internal SelectPaymentMethodViewModel(PaymentPageViewModel paymentPageViewModel)
        {
            PaymentPageViewModel = paymentPageViewModel;

            ChangePaymentModeCommand = new ActionCommand(
                   () => {
                       ChangePaymentMode(!UseSinglePaymentMode);
                   });
            Caption = "Key_选择支付方式".Localize("PeltaLin.PaymentModule", "选择支付方式");

            // The read-only wrapper is a view over _paymentMethods, so the Clear and Add calls in
            // OnPageLoaded show up in PaymentMethods.
            PaymentMethods = new ReadOnlyObservableCollection<PaymentViewModel>(_paymentMethods);
        }

        internal void OnPageLoaded()
        {
            // The list is rebuilt from a snapshot of VisiblePayments on every load, so repeated
            // loads do not accumulate items.
            _paymentMethods.Clear();
            foreach (var pi in PaymentPageViewModel.VisiblePayments.ToList())
            {
                _paymentMethods.Add(pi);
            }
        }

        internal bool ChangePaymentMode(bool useSinglePaymentMode)
        {
            // Works on a copy of the selection, which is empty when SelectedPayments is null, so
            // unselecting items does not change the list being looped over.
            var selectedPaymentList = (PaymentPageViewModel.SelectedPayments?.ToList()) ?? new List<PaymentViewModel>();

            // A switch to single mode under MultiOnly is refused before anything changes.
            if (PaymentModeSwitchPolicy == PaymentModeSwitchPolicy.MultiOnly && useSinglePaymentMode)
            {
                return false;
            }
            if (PaymentModeSwitchPolicy != PaymentModeSwitchPolicy.SingleOnly)
            {
                bool ignoreAutoCostPaymentView = false;
                if (useSinglePaymentMode)
                {
                    // At most one auto-cost payment may survive single mode. Two or more make the
                    // switch fail; exactly one means index 0 is also checked, so the loop can drop
                    // a non-auto-cost payment there.
                    var sum = selectedPaymentList.Where(o => o is IAutoCostPaymentViewModel).Count();
                    if (sum > 1)
                    {
                        return false;
                    }
                    else if (sum  == 1)
                    {
                        ignoreAutoCostPaymentView = true;
                    }
                }

                // If the requested mode is already active, success is reported without touching
                // the selection.
                if (UseSinglePaymentMode == useSinglePaymentMode)
                {
                    return true;
                }

                UseSinglePaymentMode = useSinglePaymentMode;

                // The loop walks from the end and keeps auto-cost payments. With [A, B, C] and
                // none auto-cost, i runs from 2 to 1, unselecting C and B and keeping A. With [A,
                // B, Auto], i runs from 2 to 0, so only Auto remains.
                if (UseSinglePaymentMode)
                {
                    //单模式
                    for (int i = selectedPaymentList.Count - 1; ignoreAutoCostPaymentView ? i>=0: i> 0; i--)
                    {
                        if (selectedPaymentList[i] is IAutoCostPaymentViewModel)
                        {
                            continue;
                        }
                        selectedPaymentList[i].UnselectPayment();
                    }
                }

                return true;
            }

            // Under the SingleOnly policy the same auto-cost check and trimming run whatever mode
            // was requested, and then single mode is set.
            var ignore = false;
            var sum1 = selectedPaymentList.Where(o => o is IAutoCostPaymentViewModel).Count();
            if (sum1 > 1)
            {
                return false;
            }
            else if (sum1 == 1)
            {
                ignore = true;
            }

            //仅允许单模式的情况，关闭所有非自动扣款的支付方式
            for (int i = selectedPaymentList.Count - 1; ignore ? i >= 0 : i > 0; i--)
            {
                if (selectedPaymentList[i] is IAutoCostPaymentViewModel)
                {
                    continue;
                }
                selectedPaymentList[i].UnselectPayment();
            }
            UseSinglePaymentMode = true;

            // A request for multi mode still reports false, even though the selection has been
            // trimmed.
            if (!useSinglePaymentMode )
            {   //只允许切换为单模式
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true at once if multi mode is already on; otherwise the hint event is published
        /// only when the switch succeeds. Under SingleOnly the call still trims the selection
        /// before returning false.
        /// </summary>
        internal bool EnableMultiPaymentModeWithHint()
        {
            if (!UseSinglePaymentMode)
            {
                return true;
            }
            if (ChangePaymentMode(false))
            {
                EventAggregatorFactory.GetInstance().GetEvent<ShowEnableMultiPaymentHintEvent>().Publish();
                return true;
            }
            return false;
        }
    }
}
