/*
 * Shows a payment amount hint whose visibility and balance-text color follow the page's selected
 * payments. Whenever the SelectedPayments collection is replaced or its contents change, the view
 * rescans it. CashPaymentIsSelected is set when any cash payment is present, and
 * CustomerBalanceTxt's DataContext is set to the stored-value card payment found. On a page whose
 * entrance is Cashier, a selected cash payment collapses the whole view. The card view model's
 * PropertyChanged subscription follows the balance text's DataContext, so a CustomerBalance change
 * recolors the text. OnLoaded attaches these handlers, and OnUnloaded detaches them and clears
 * both cached view models.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using PeltaLin.UIKit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.Domain.Objects;
using System.Collections.Specialized;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// Interaction logic for AmountHintView.xaml
    /// </summary>
    public partial class AmountHintView : PeltaLin.UIKit.Controls.UserControlEx
    {
        public AmountHintView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Can run on every load, so each subscription is first removed and then added; a control
        /// loaded again after an unload therefore holds one handler, not two.
        /// </summary>
        protected override void OnLoaded()
        {
            // The page view model comes from the inherited DataContext. If it is anything else,
            // the field is null and the Cashier visibility rule below and in the property callback
            // does nothing.
            this._paymentPageViewModel = this.DataContext as PaymentPageViewModel;
            if (this.SelectedPayments != null)
            {
                this.SelectedPayments.CollectionChanged -= this.SelectedPaymentsCollectionChanged;
                this.SelectedPayments.CollectionChanged += this.SelectedPaymentsCollectionChanged;
            }

            if (this._paymentPageViewModel != null && this._paymentPageViewModel.Entrance == PaymentEntrance.Cashier)
            {
                // Applies the current flag once at load, because the property callback skips the
                // Cashier rule while the page view model is not yet cached; true collapses, false
                // shows.
                this.Visibility = this.CashPaymentIsSelected ? Visibility.Collapsed : Visibility.Visible;
            }

            // The balance text may already have been given a card view model by
            // OnSelectedPaymentsChanged before loading; it is cached and subscribed here so its
            // balance changes recolor the text.
            if (this.CustomerBalanceTxt.DataContext is StoredValueCardPaymentViewModel storedValueCardPaymentViewModel)
            {
                this._storedValueCardPaymentViewModel = storedValueCardPaymentViewModel;
                this._storedValueCardPaymentViewModel.PropertyChanged -= StoredValueCardPaymentViewModelPropertyChangedHandler;
                this._storedValueCardPaymentViewModel.PropertyChanged += StoredValueCardPaymentViewModelPropertyChangedHandler;
            }

            // Brings the color up to date now that the control is loaded, since the refresh
            // returns early while IsLoaded is false.
            this.RefreshCustomerBalanceTextForeground();
        }

        /// <summary>
        /// Detaches from the collection and the card view model so they no longer call into this
        /// view after it unloads; the nulled page view model turns the Cashier visibility rule off
        /// until the next load.
        /// </summary>
        protected override void OnUnloaded()
        {
            if (this.SelectedPayments != null)
            {
                this.SelectedPayments.CollectionChanged -= this.SelectedPaymentsCollectionChanged;
            }
            this._paymentPageViewModel = null;
            if (this._storedValueCardPaymentViewModel != null)
            {
                this._storedValueCardPaymentViewModel.PropertyChanged -= StoredValueCardPaymentViewModelPropertyChangedHandler;
            }
            this._storedValueCardPaymentViewModel = null;
        }

        /// <summary>
        /// True while the current SelectedPayments holds at least one CashPaymentViewModel; only
        /// the rescans in this class write it, through the private setter.
        /// </summary>
        public bool CashPaymentIsSelected
        {
            get { return (bool)GetValue(CashPaymentIsSelectedProperty); }
            private set { SetValue(CashPaymentIsSelectedProperty, value); }
        }

        /// <summary>
        /// The change callback is where the Cashier visibility rule is applied each time the flag
        /// flips.
        /// </summary>
        private static readonly DependencyProperty CashPaymentIsSelectedProperty =
            DependencyProperty.RegisterAttached("CashPaymentIsSelected", typeof(bool), typeof(AmountHintView), new PropertyMetadata(OnCashPaymentIsSelectedPropertyChanged));

        private static void OnCashPaymentIsSelectedPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (!(d is AmountHintView amountHintView))
            {
                return;
            }

            // Only a cashier-entrance page hides the hint; for any other entrance, or before
            // OnLoaded has cached the page view model, Visibility is left as it is.
            if (amountHintView._paymentPageViewModel != null && amountHintView._paymentPageViewModel.Entrance == PaymentEntrance.Cashier)
            {
                if ((bool)e.NewValue)
                {
                    amountHintView.Visibility = Visibility.Collapsed;
                }
                else
                {
                    amountHintView.Visibility = Visibility.Visible;
                }
            }
        }

        #region

        /// <summary>
        /// Bindable collection of selected payments; replacing it moves the CollectionChanged
        /// subscription from the old collection to the new one.
        /// </summary>
        public static readonly DependencyProperty SelectedPaymentsProperty =
            DependencyProperty.RegisterAttached("SelectedPayments", typeof(ObservableCollection<PaymentViewModel>), typeof(AmountHintView), new PropertyMetadata(OnSelectedPaymentsChanged));

        public ObservableCollection<PaymentViewModel> SelectedPayments
        {
            get { return (ObservableCollection<PaymentViewModel>)this.GetValue(SelectedPaymentsProperty); }
            set { this.SetValue(SelectedPaymentsProperty, value); }
        }

        private static void OnSelectedPaymentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var nodeOption = d as AmountHintView;

            if (nodeOption == null)
            {
                return;
            }

            var oldSelectedPayments = e.OldValue as ObservableCollection<PaymentViewModel>;

            if (oldSelectedPayments != null)
            {
                oldSelectedPayments.CollectionChanged -= nodeOption.SelectedPaymentsCollectionChanged;
            }

            // State is reset before the scan, so a new collection, or null, with no cash or card
            // payment clears what the previous collection set.
            nodeOption.CashPaymentIsSelected = false;
            nodeOption.CustomerBalanceTxt.DataContext = null;


            var newSelectedPayments = e.NewValue as ObservableCollection<PaymentViewModel>;

            if (newSelectedPayments != null)
            {
                newSelectedPayments.CollectionChanged -= nodeOption.SelectedPaymentsCollectionChanged;
                newSelectedPayments.CollectionChanged += nodeOption.SelectedPaymentsCollectionChanged;

                // Example: [card, cash] gives CashPaymentIsSelected true and the card as the
                // balance text's DataContext; with two card payments, the later one in the
                // collection wins.
                foreach (var os in newSelectedPayments)
                {
                    if (os is CashPaymentViewModel)
                    {
                        nodeOption.CashPaymentIsSelected = true;
                    }
                    if (os is StoredValueCardPaymentViewModel)
                    {
                        nodeOption.CustomerBalanceTxt.DataContext = os;
                    }
                }
            }
        }

        /// <summary>
        /// Any add, remove, replace or reset triggers a full rescan instead of reading the change
        /// arguments; removing the only cash payment turns the flag back to false, which on a
        /// cashier page makes the view visible again.
        /// </summary>
        private void SelectedPaymentsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.CashPaymentIsSelected = false;
            this.CustomerBalanceTxt.DataContext = null;

            foreach (var os in this.SelectedPayments)
            {
                if (os is CashPaymentViewModel)
                {
                    this.CashPaymentIsSelected = true;
                }
                if (os is StoredValueCardPaymentViewModel)
                {
                    this.CustomerBalanceTxt.DataContext = os;
                }
            }
        }

        #endregion

        /// <summary>
        /// Moves the PropertyChanged subscription from the previously cached card view model to the
        /// one now set on the balance text, then recolors for it.
        /// </summary>
        private void CustomerBalanceTxtDataContextChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_storedValueCardPaymentViewModel != null)
            {
                _storedValueCardPaymentViewModel.PropertyChanged -= StoredValueCardPaymentViewModelPropertyChangedHandler;
            }

            if ((sender as FrameworkElement)?.DataContext is StoredValueCardPaymentViewModel storedValueCardPaymentViewModel)
            {
                _storedValueCardPaymentViewModel = storedValueCardPaymentViewModel;

                _storedValueCardPaymentViewModel.PropertyChanged -= StoredValueCardPaymentViewModelPropertyChangedHandler;
                _storedValueCardPaymentViewModel.PropertyChanged += StoredValueCardPaymentViewModelPropertyChangedHandler;
            }

            this.RefreshCustomerBalanceTextForeground();
        }

        /// <summary>
        /// Only CustomerBalance changes matter. Invoke runs the check and refresh synchronously on
        /// the UI thread, because the event may be raised from another thread and the refresh
        /// touches the text block.
        /// </summary>
        private void StoredValueCardPaymentViewModelPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            var dispatcher = this.Dispatcher;
            if (dispatcher != null)
            {
                dispatcher.Invoke(() =>
                {
                    if (e.PropertyName == nameof(StoredValueCardPaymentViewModel.CustomerBalance))
                    {
                        this.RefreshCustomerBalanceTextForeground();
                    }
                });
            }
        }

        /// <summary>
        /// Colors the balance text with the primary brush when the card can cover the payable
        /// amount, and with the danger brush when it cannot.
        /// </summary>
        private void RefreshCustomerBalanceTextForeground()
        {
            if (!this.IsLoaded)
            {
                return;
            }

            // The primary brush is set first, so every early return below leaves the text in the
            // normal color.
            this.CustomerBalanceTxt.SetResourceReference(TextBlock.ForegroundProperty, "Brush.Primary");

            if (!(this._storedValueCardPaymentViewModel?.Payment is IPaymentCalculable payment))
            {
                return;
            }

            if (!(this._storedValueCardPaymentViewModel?.Context is PaymentCaculateContext context))
            {
                return;
            }

            // The payment computes its own maximum from the calculate context, and that value is
            // compared with the context's payable amount.
            var maxPaymentAmount = payment.GetMaxPayAmount(context);
            var payableAmount = context.PayableAmount;

            // Example: a maximum of 80 against 100 payable gives Danger; 100 against 100 gives
            // Primary, since equality counts as covered.
            if (maxPaymentAmount >= payableAmount)
            {
                this.CustomerBalanceTxt?.SetResourceReference(TextBlock.ForegroundProperty, "Brush.Primary");
            }
            else
            {
                this.CustomerBalanceTxt?.SetResourceReference(TextBlock.ForegroundProperty, "Brush.Danger");
            }
        }

        /// <summary>
        /// 付款流程业务视图模型
        /// </summary>
        private PaymentPageViewModel _paymentPageViewModel;

        /// <summary>
        /// 储值卡付款视图模型
        /// </summary>
        private StoredValueCardPaymentViewModel _storedValueCardPaymentViewModel;
    }
}
