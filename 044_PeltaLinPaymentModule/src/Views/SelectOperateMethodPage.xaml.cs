/*
 * Lets the user pick payment methods or refund methods from one paged grid of toggle items, then
 * applies the picks on confirm. Each SetData overload wraps the caller's view model in a private
 * view model that becomes the DataContext. LoadingData builds one item per method, and the
 * selection callbacks on each item keep a queue of picks in selection order, which enforces single
 * selection or a maximum count by dropping the oldest pick. Confirm compares the toggled items
 * with the page view model's current selection, then unselects what was dropped and selects what
 * was added. The click handlers and lifecycle overrides only write UI behavior log entries.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    public partial class SelectOperateMethodPage
    {
        /// <summary>
        /// The close-button handler reads _paymentPageViewModel when the event fires, not when it
        /// is registered, so it logs against whichever view model the latest SetData call stored.
        /// It logs against null if SetData was never called.
        /// </summary>
        public SelectOperateMethodPage()
        {
            InitializeComponent();
            // AddHandler on the page receives the routed close-button event when it is raised from
            // the WindowStateButtonBar inside this page's element tree.
            AddHandler(WindowStateButtonBar.CloseButtonClickEvent, new System.Windows.RoutedEventHandler((s, e) =>
            {
                Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddUIBehavior(nameof(SelectOperateMethodPage) + ".CloseButton", "Click").AddMessage("关闭窗口"));
            }));
        }
        /// <summary>
        /// The context for every log entry written by this page. Either SetData overload sets it.
        /// </summary>
        private PaymentPageViewModel _paymentPageViewModel;
        /// <summary>
        /// Payment variant. Only this overload shows the multi-payment button module, so the refund
        /// variant leaves that module in whatever state the XAML gives it.
        /// </summary>
        public void SetData(SelectPaymentMethodViewModel selectPaymentMethodViewModel)
        {
            _paymentPageViewModel = selectPaymentMethodViewModel?.PaymentPageViewModel;
            DataContext = new InternalSelectPaymentMethodViewModel(selectPaymentMethodViewModel);
            MultiPaymentBtnModule.ShowContent = true;
        }
        public void SetData(SelectRefundMethodViewModel selectRefundMethodViewModel)
        {
            // The refund variant merges the Colors dictionary into the page resources before it
            // sets the DataContext. Each call to this overload adds one more merged dictionary.
            Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.PaymentModule;component/Views/PaymentDetail/Colors.xaml") });
            _paymentPageViewModel = selectRefundMethodViewModel.PaymentPageViewModel;
            DataContext = new InternalSelectRefundMethodViewModel(selectRefundMethodViewModel);
        }

        /// <summary>
        /// The view model's Confirm runs before the log entry and before the window closes, so the
        /// selection is applied while the page still exists. If the DataContext is not one of the
        /// private view models, Confirm is skipped but the window still closes.
        /// </summary>
        private void ConfirmClick(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as SelectOperateMethodViewModel)?.ConfirmCommand.Execute(null);
            Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddUIBehavior(nameof(SelectOperateMethodPage) + ".确定按钮", "Click"));
            CloseWindow();
        }

        /// <summary>
        /// Only writes a log entry. Nothing on this path changes the selection, so toggles made in
        /// the dialog are not applied.
        /// </summary>
        private void CancelClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddUIBehavior(nameof(SelectOperateMethodPage) + ".取消按钮", "Click"));
        }

        /// <summary>
        /// Logs with the runtime type name.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddUIBehavior(GetType().Name, "Loaded"));
        }

        /// <summary>
        /// Logs with the runtime type name after the base class has handled the close.
        /// </summary>
        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            Logger.Info(LogBuilder.Create(_paymentPageViewModel).AddUIBehavior(GetType().Name, "Closed"));
        }

        /// <summary>
        /// 多功能按钮
        /// </summary>
        private void PaymentMethodButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The clicked ToggleButton's DataContext is the item. The result is null when the
            // sender is not a ToggleButton or carries another kind of context.
            var operateMethod = (sender as ToggleButton)?.DataContext as OperateMethodItemViewModel;

            // The handler only logs; it does not change the selection. A payment and a refund are
            // told apart by the type of the method the item wraps, and a payment is checked first.
            var paymentViewModel = operateMethod?.OperateMethod as PaymentViewModel;
            if (paymentViewModel != null)
            {
                // The log entry records the page's current mode and the toggle's IsChecked value
                // as it stands when this handler runs.
                Logger.Info(LogBuilder.Create(paymentViewModel.PaymentPageViewModel).AddUIBehavior(GetType().Name + "." + paymentViewModel.PaymentName + "按钮", "Click")
                    .AddDescriptionTag("支付按钮")
                    .AddDescriptionTag(paymentViewModel.PaymentPageViewModel.UseSinglePaymentMode ? "单一支付" : "组合支付")
                    .AddDescriptionTag($"IsChecked:{(sender as ToggleButton)?.IsChecked}"));
            }
            else
            {
                var refundViewModel = operateMethod?.OperateMethod as RefundViewModel;
                if (refundViewModel != null)
                {
                    Logger.Info(LogBuilder.Create(refundViewModel.PaymentPageViewModel).AddUIBehavior(GetType().Name + "." + refundViewModel.PaymentName + "按钮", "Click")
                        .AddDescriptionTag("退款按钮")
                        .AddDescriptionTag($"IsChecked:{(sender as ToggleButton)?.IsChecked}"));
                }
            }
        }

        /// <summary>
        /// Shared paging and command plumbing. Subclasses fill InternalOperateMethodsList in
        /// LoadingData and then call InitializePagination. Only the current page's items reach the
        /// view, through DisplaySlots.
        /// </summary>
        private abstract class SelectOperateMethodViewModel : Bindable
        {
            /// <summary>
            /// Up to 24 items fit on a single page with no pager. Once there are more items, each
            /// page holds 23. For example, 24 items give one page of 24, and 25 items give two
            /// pages of 23 and 2.
            /// </summary>
            const int MaxDisplaySlotCount = 24;
            const int PageItemCountWhenPaging = MaxDisplaySlotCount - 1;

            string _caption;

            /// <summary>
            /// The full, unpaged list of items. It is exposed read-only as OperateMethodsList.
            /// </summary>
            protected ObservableCollection<OperateMethodItemViewModel> InternalOperateMethodsList { get; } = new ObservableCollection<OperateMethodItemViewModel>();
            /// <summary>
            /// Holds only the items on the current page. RefreshDisplaySlots rebuilds it on every
            /// page change.
            /// </summary>
            readonly ObservableCollection<OperateMethodItemViewModel> _displaySlots = new ObservableCollection<OperateMethodItemViewModel>();
            bool _showPager;
            int _currentPageIndex;

            protected SelectOperateMethodViewModel(object dataSource)
            {
                DataSource = dataSource;
                // The read-only wrappers reflect later changes to the inner collections, so these
                // two properties are assigned only once.
                OperateMethodsList = new ReadOnlyObservableCollection<OperateMethodItemViewModel>(InternalOperateMethodsList);
                DisplaySlots = new ReadOnlyObservableCollection<OperateMethodItemViewModel>(_displaySlots);
                LoadingDataCommand = new ActionCommand(LoadingData);
                ConfirmCommand = new ActionCommand(Confirm);
                // The pager reports 1-based page numbers. This callback turns them into the
                // 0-based index that UpdateCurrentPage expects.
                Pager = new OperateMethodPagerViewModel(pageNumber =>
                {
                    UpdateCurrentPage(pageNumber - 1);
                });
            }

            public object DataSource { get; }
            public string Caption
            {
                get { return _caption; }
                protected set
                {
                    _caption = value;
                    RaiseNotifyPropertyChanged(nameof(Caption));
                }
            }

            public abstract bool UseSingleSelectionMode { get; set; }

            public abstract bool AllowUseMultiSelectionMode { get; set; }

            public ReadOnlyObservableCollection<OperateMethodItemViewModel> DisplaySlots { get; }

            public ReadOnlyObservableCollection<OperateMethodItemViewModel> OperateMethodsList { get; }

            public OperateMethodPagerViewModel Pager { get; }

            public bool ShowPager
            {
                get
                {
                    return _showPager;
                }

                private set
                {
                    _showPager = value;
                    RaiseNotifyPropertyChanged(nameof(ShowPager));
                }
            }

            public ICommand LoadingDataCommand { get; private set; }

            public ICommand ConfirmCommand { get; private set; }

            public int CurrentPageIndex
            {
                get { return _currentPageIndex; }
                private set
                {
                    _currentPageIndex = value;
                    RaiseNotifyPropertyChanged(nameof(CurrentPageIndex));
                }
            }

            /// <summary>
            /// Computed from the current item count on every read. An empty list still counts as
            /// one page. With 47 items, Ceiling(47 / 23.0) gives 3 pages holding 23, 23 and 1
            /// items.
            /// </summary>
            protected int TotalPageCount
            {
                get
                {
                    int count = InternalOperateMethodsList.Count;
                    if (count <= MaxDisplaySlotCount)
                    {
                        return 1;
                    }

                    return (int)Math.Ceiling(count / (double)PageItemCountWhenPaging);
                }
            }

            protected abstract void LoadingData();
            protected abstract void Confirm();

            protected virtual void OnCurrentPageChanged(int currentPageIndex) { }

            /// <summary>
            /// Subclasses call this after refilling the list. The index passed in is clamped by
            /// UpdateCurrentPage.
            /// </summary>
            protected void InitializePagination(int pageIndex)
            {
                UpdateCurrentPage(pageIndex);
            }

            /// <summary>
            /// Maps a position in the full list to its page using the same 23-per-page rule as
            /// TotalPageCount. A negative index, or a list that fits on one page, maps to page 0.
            /// With 40 items, index 30 gives 30 / 23 = 1, the second page.
            /// </summary>
            protected int GetPageIndexByItemIndex(int itemIndex)
            {
                if (itemIndex < 0 || InternalOperateMethodsList.Count <= MaxDisplaySlotCount)
                {
                    return 0;
                }

                return itemIndex / PageItemCountWhenPaging;
            }

            private void UpdateCurrentPage(int pageIndex)
            {
                // The index is clamped to the range 0 to TotalPageCount - 1. With 2 pages, a
                // request for 5 becomes 1 and a request for -1 becomes 0.
                int maxPageIndex = Math.Max(TotalPageCount - 1, 0);
                int normalizedPageIndex = Math.Max(Math.Min(pageIndex, maxPageIndex), 0);
                // The empty-slots test makes the first load notify even when the index stays at 0.
                // For an empty list the slots stay empty, so every call notifies.
                bool shouldNotify = CurrentPageIndex != normalizedPageIndex || !_displaySlots.Any();
                CurrentPageIndex = normalizedPageIndex;
                // The slots are refreshed before OnCurrentPageChanged runs, so subclasses see the
                // new page contents.
                RefreshDisplaySlots();
                if (shouldNotify)
                {
                    OnCurrentPageChanged(CurrentPageIndex);
                }
            }

            /// <summary>
            /// Clears the slots, then sets ShowPager and fills the slots according to the page
            /// count.
            /// </summary>
            private void RefreshDisplaySlots()
            {
                _displaySlots.Clear();

                ShowPager = TotalPageCount > 1;

                if (TotalPageCount <= 1)
                {
                    //只有一页时显示满24个
                    foreach (var o in InternalOperateMethodsList)
                    {
                        _displaySlots.Add(o);
                    }

                    // The pager always receives a 1-based page number together with the page
                    // count.
                    Pager.Update(CurrentPageIndex + 1, TotalPageCount);
                    return;
                }

                // With 30 items on page index 1, Skip(23) and Take(23) yield items 23 to 29.
                foreach (var o in InternalOperateMethodsList.Skip(CurrentPageIndex * PageItemCountWhenPaging).Take(PageItemCountWhenPaging).ToList())
                {
                    _displaySlots.Add(o);
                }

                Pager.Update(CurrentPageIndex + 1, TotalPageCount);
            }
        }

        /// <summary>
        /// Payment variant. It supports single mode or multi mode, and the source view model's
        /// AllowEnableMultiPaymentMode setting can force single mode.
        /// </summary>
        private class InternalSelectPaymentMethodViewModel : SelectOperateMethodViewModel
        {
            public InternalSelectPaymentMethodViewModel(SelectPaymentMethodViewModel selectPaymentMethodViewModel)
                : base(selectPaymentMethodViewModel)
            {
                _selectPaymentMethodViewModel = selectPaymentMethodViewModel;
                Caption = _selectPaymentMethodViewModel.Caption;
                // This is captured once, at construction time.
                AllowUseMultiSelectionMode = _selectPaymentMethodViewModel.AllowEnableMultiPaymentMode;
            }

            bool _useSingleSelectionMode;
            public override bool UseSingleSelectionMode
            {
                get { return _useSingleSelectionMode; }
                set
                {
                    // 如果不允许使用多支付方式，则强制使用单一支付
                    if (!_selectPaymentMethodViewModel.AllowEnableMultiPaymentMode && !value)
                    {
                        _useSingleSelectionMode = true;
                        return;
                    }

                    _useSingleSelectionMode = value;

                    // 如果设置为单一支付模式，处理已选择的支付方式
                    if (_useSingleSelectionMode && _selectedPaymentsQueue.Any())
                    {
                        // When the page view model holds a different number of selected payments
                        // than the queue, every queued item is unselected. Otherwise the last
                        // entry, the newest pick, is kept. With queue [A, B, C] and three selected
                        // payments, A and B are unselected and C stays. With only two selected
                        // payments, A, B and C are all unselected.
                        bool discardLast = (_selectPaymentMethodViewModel.PaymentPageViewModel.SelectedPayments.Count() != _selectedPaymentsQueue.Count());
                        // Each item ahead of the kept one is unselected once, and OnUnselected
                        // removes it from the queue. Auto-cost payments are not unselected here
                        // and stay in the queue.
                        foreach (var selectItem in _selectedPaymentsQueue.Take(_selectedPaymentsQueue.Count - (discardLast ? 0 : 1)).ToList())
                        {
                            // The loop runs over a ToList copy of the queue, so the removal caused
                            // by unselecting does not disturb the iteration.
                            if (selectItem != null && !(selectItem.OperateMethod is IAutoCostPaymentViewModel))
                            {
                                selectItem.IsSelected = false;
                            }
                        }
                    }

                    RaiseNotifyPropertyChanged("UseSingleSelectionMode");
                }
            }

            bool _allowUseMultiSelectionMode;
            public override bool AllowUseMultiSelectionMode
            {
                get { return _allowUseMultiSelectionMode; }
                set
                {
                    _allowUseMultiSelectionMode = value;
                    RaiseNotifyPropertyChanged("AllowUseMultiSelectionMode");
                }
            }

            /// <summary>
            /// Items in the order they were selected, oldest first. Multi mode drops the first
            /// entry, and the single-mode switch keeps the last.
            /// </summary>
            readonly List<OperateMethodItemViewModel> _selectedPaymentsQueue = new List<OperateMethodItemViewModel>();
            /// <summary>
            /// Read from the page view model again on each LoadingData.
            /// </summary>
            int _maxMultiplePaymentCount;
            /// <summary>
            /// False until the first OnCurrentPageChanged after a load, so the initial page
            /// placement is not logged as a page turn.
            /// </summary>
            bool _hasInitializedPage;

            SelectPaymentMethodViewModel _selectPaymentMethodViewModel;

            /// <summary>
            /// Order matters here. The queue and flag are reset first, and the source is told about
            /// the load before the maximum is read. The items are then rebuilt, carrying over each
            /// payment's IsSelected. Setting the mode afterwards lets its trimming act on those
            /// pre-selected items. The starting page is chosen last.
            /// </summary>
            protected override void LoadingData()
            {
                _selectedPaymentsQueue.Clear();
                _hasInitializedPage = false;

                _selectPaymentMethodViewModel.OnPageLoaded();

                _maxMultiplePaymentCount = _selectPaymentMethodViewModel.PaymentPageViewModel.MaxMultiplePaymentCount;

                InternalOperateMethodsList.Clear();

                foreach (var paymentViewModel in _selectPaymentMethodViewModel.PaymentMethods)
                {
                    InternalOperateMethodsList.Add(CreateOperateMethodItem(paymentViewModel));
                }

                // 设置初始支付模式
                UseSingleSelectionMode = _selectPaymentMethodViewModel.UseSinglePaymentMode;

                // The page that shows the last selected non-coupon payment, or else the stored
                // page index.
                InitializePagination(GetInitialPageIndex());
            }

            protected override void Confirm()
            {
                // Stores the page index back to the source, so GetInitialPageIndex can fall back
                // to it on the next load.
                _selectPaymentMethodViewModel.CurrentPageIndex = CurrentPageIndex;
                // 检查支付模式是否发生变化
                if (_selectPaymentMethodViewModel.UseSinglePaymentMode != UseSingleSelectionMode)
                {
                    // The mode change is applied before the selection diff, so the diff runs
                    // against the selection as it stands after the switch.
                    _selectPaymentMethodViewModel.ChangePaymentMode(UseSingleSelectionMode);
                    Logger.Info(LogBuilder.Create(_selectPaymentMethodViewModel?.PaymentPageViewModel)
                        .AddUIBehavior(nameof(SelectOperateMethodPage), "更改支付模式").AddMessage(_selectPaymentMethodViewModel.PaymentPageViewModel.UseSinglePaymentMode ? "开启单一支付模式" : "开启组合支付模式"));
                }

                var selectedItems = InternalOperateMethodsList.Where(o => o.IsSelected).ToList();

                // Coupon payments are excluded here, so Confirm never unselects them, even though
                // they have no item in this list. Items are matched to payments with ==.
                var removeSelected = _selectPaymentMethodViewModel.PaymentPageViewModel.SelectedPayments.Where(o => !(o is PeltaLinPayCouponPaymentViewModel)).Where(o => !selectedItems.Any(p => p.OperateMethod == o)).ToList();
                // Only newly toggled items are selected. Payments that were already selected are
                // left alone.
                var setSelected = selectedItems.Where(p => !_selectPaymentMethodViewModel.PaymentPageViewModel.SelectedPayments.Any(o => p.OperateMethod == o)).ToList();
                // All removals run before any additions.
                foreach (var paymentViewModel in removeSelected)
                {
                    paymentViewModel.UnselectPayment();
                }

                foreach (var selectedItem in setSelected)
                {
                    (selectedItem.OperateMethod as PaymentViewModel).SelectPayment();
                }
                // The log lists only the items whose payment reports IsSelected after the calls
                // above, not every item that was toggled.
                Logger.Info(LogBuilder.Create(_selectPaymentMethodViewModel?.PaymentPageViewModel)
                        .AddUIBehavior(nameof(SelectOperateMethodPage), "选择支付方式").AddDescriptionTag(_selectPaymentMethodViewModel.PaymentPageViewModel.UseSinglePaymentMode ? "单一支付" : "组合支付")
                        .AddMessage(string.Join(",", selectedItems.Where(o => (o.OperateMethod as PaymentViewModel)?.IsSelected ?? false).Select(o => $"{(o.OperateMethod as PaymentViewModel).PaymentName}({(o.OperateMethod as PaymentViewModel).PaymentCode})"))));
            }

            /// <summary>
            /// Mirrors every page change back to the source view model. Only page changes after the
            /// first one following a load are logged.
            /// </summary>
            protected override void OnCurrentPageChanged(int currentPageIndex)
            {
                _selectPaymentMethodViewModel.CurrentPageIndex = currentPageIndex;
                if (_hasInitializedPage)
                {
                    Logger.Info(LogBuilder.Create(_selectPaymentMethodViewModel.PaymentPageViewModel).AddUIBehavior(nameof(SelectOperateMethodPage), "翻页").AddDescriptionTag("支付方式").AddMessage($"当前页：{currentPageIndex + 1}/{TotalPageCount}"));
                }
                _hasInitializedPage = true;
            }

            /// <summary>
            /// Picks the starting page. Coupon payments are skipped, and the last remaining
            /// selected payment is located in the item list by reference. For example, with 40
            /// items and that payment at index 30, the dialog opens on page 1. If none is found,
            /// the stored index is used, and UpdateCurrentPage clamps it.
            /// </summary>
            private int GetInitialPageIndex()
            {
                var selectedPayment = _selectPaymentMethodViewModel.PaymentPageViewModel.SelectedPayments
                    .Where(o => !(o is PeltaLinPayCouponPaymentViewModel))
                    .LastOrDefault();
                if (selectedPayment != null)
                {
                    int selectedIndex = InternalOperateMethodsList
                        .ToList()
                        .FindIndex(o => ReferenceEquals(o.OperateMethod, selectedPayment));
                    if (selectedIndex >= 0)
                    {
                        return GetPageIndexByItemIndex(selectedIndex);
                    }
                }

                return _selectPaymentMethodViewModel.CurrentPageIndex;
            }

            /// <summary>
            /// OnSelected and OnUnselected are assigned before IsSelected in the initializer, so
            /// the callbacks are already in place when the initial selection is set.
            /// </summary>
            private OperateMethodItemViewModel CreateOperateMethodItem(PaymentViewModel paymentViewModel)
            {
                return new OperateMethodItemViewModel(paymentViewModel)
                {
                    OnSelected = target =>
                    {
                        // Single mode empties the queue down to the new pick and unselects every
                        // other item in the full list, including items on other pages.
                        if (UseSingleSelectionMode)
                        {
                            _selectedPaymentsQueue.Clear();
                            _selectedPaymentsQueue.Add(target);

                            foreach (var operateMethod in InternalOperateMethodsList)
                            {
                                if (!ReferenceEquals(operateMethod, target))
                                {
                                    operateMethod.IsSelected = false;
                                }
                            }
                        }
                        else
                        {
                            _selectedPaymentsQueue.Add(target);
                            // Multi mode evicts the oldest pick once the count goes over the
                            // maximum. With a maximum of 2, selecting A, B and then C unselects A.
                            if (_selectedPaymentsQueue.Count > _maxMultiplePaymentCount)
                            {
                                var toBeUnselected = _selectedPaymentsQueue.FirstOrDefault();
                                if (toBeUnselected != null)
                                {
                                    toBeUnselected.IsSelected = false;
                                }
                            }
                        }
                    },
                    OnUnselected = target =>
                    {
                        // Keeps the queue limited to currently selected items, whether an item is
                        // unselected by the user, by eviction or by the single-mode switch.
                        _selectedPaymentsQueue.Remove(target);
                    },
                    IsSelected = paymentViewModel.IsSelected
                };
            }
        }

        /// <summary>
        /// Refund variant. It is always multi-select, capped by MaxMultipleRefundCount.
        /// </summary>
        private class InternalSelectRefundMethodViewModel : SelectOperateMethodViewModel
        {
            public InternalSelectRefundMethodViewModel(SelectRefundMethodViewModel selectRefundMethodViewModel) : base(selectRefundMethodViewModel)
            {
                _selectRefundMethodViewModel = selectRefundMethodViewModel;
                Caption = _selectRefundMethodViewModel.Caption;
                AllowUseMultiSelectionMode = true;//选择退款方式，多给当前退款模块使用，所以默认可多选
            }

            bool _useSingleSelectionMode;
            /// <summary>
            /// Ignores the assigned value. The mode is always stored as false, and the notification
            /// is still raised.
            /// </summary>
            public override bool UseSingleSelectionMode
            {
                get { return _useSingleSelectionMode; }
                set
                {
                    _useSingleSelectionMode = false;

                    RaiseNotifyPropertyChanged("UseSingleSelectionMode");
                }
            }

            bool _allowUseMultiSelectionMode;
            public override bool AllowUseMultiSelectionMode
            {
                get { return _allowUseMultiSelectionMode; }
                set
                {
                    _allowUseMultiSelectionMode = value;
                    RaiseNotifyPropertyChanged("AllowUseMultiSelectionMode");
                }
            }

            /// <summary>
            /// Refund picks in selection order, oldest first. The oldest pick is evicted once the
            /// cap is passed.
            /// </summary>
            readonly List<OperateMethodItemViewModel> _selectedRefundMethodsQueue = new List<OperateMethodItemViewModel>();
            int _maxMultiplePaymentCount;

            SelectRefundMethodViewModel _selectRefundMethodViewModel;

            /// <summary>
            /// Same rebuild steps as the payment variant, but loading always starts on page 0 and
            /// no page index is stored back.
            /// </summary>
            protected override void LoadingData()
            {
                _selectedRefundMethodsQueue.Clear();

                _maxMultiplePaymentCount = _selectRefundMethodViewModel.PaymentPageViewModel.MaxMultipleRefundCount;

                InternalOperateMethodsList.Clear();

                foreach (var refundViewModel in _selectRefundMethodViewModel.RefundMethods)
                {
                    InternalOperateMethodsList.Add(CreateOperateMethodItem(refundViewModel));
                }

                InitializePagination(0);
            }

            /// <summary>
            /// The same diff as payment confirmation, with no mode step and no coupon exclusion.
            /// Every selected refund method without a toggled item is unselected, and this happens
            /// before the additions.
            /// </summary>
            protected override void Confirm()
            {
                var selectedItems = InternalOperateMethodsList.Where(o => o.IsSelected).ToList();
                var removeSelected = _selectRefundMethodViewModel.PaymentPageViewModel.SelectedRefundMethods.Where(o => !selectedItems.Any(p => p.OperateMethod == o)).ToList();
                var setSelected = selectedItems.Where(p => !_selectRefundMethodViewModel.PaymentPageViewModel.SelectedRefundMethods.Any(o => p.OperateMethod == o)).ToList();
                foreach (var paymentViewModel in removeSelected)
                {
                    paymentViewModel.Unselect();
                }

                foreach (var selectedItem in setSelected)
                {
                    (selectedItem.OperateMethod as RefundViewModel).Select();
                }
                Logger.Info(LogBuilder.Create(_selectRefundMethodViewModel.PaymentPageViewModel)
                        .AddUIBehavior(nameof(SelectOperateMethodPage), "选择退款方式")
                        .AddMessage(string.Join(",", selectedItems.Where(o => (o.OperateMethod as RefundViewModel)?.IsSelected ?? false).Select(o => $"{(o.OperateMethod as RefundViewModel).PaymentName}({(o.OperateMethod as RefundViewModel).PaymentCode})"))));
            }

            /// <summary>
            /// Every pick goes through the cap. There is no single-selection path.
            /// </summary>
            private OperateMethodItemViewModel CreateOperateMethodItem(RefundViewModel refundViewModel)
            {
                return new OperateMethodItemViewModel(refundViewModel)
                {
                    OnSelected = target =>
                    {
                        _selectedRefundMethodsQueue.Add(target);

                        if (_selectedRefundMethodsQueue.Count > _maxMultiplePaymentCount)
                        {
                            var toBeUnselected = _selectedRefundMethodsQueue.FirstOrDefault();
                            if (toBeUnselected != null)
                            {
                                toBeUnselected.IsSelected = false;
                            }
                        }
                    },
                    OnUnselected = target =>
                    {
                        _selectedRefundMethodsQueue.Remove(target);
                    },
                    IsSelected = refundViewModel.IsSelected
                };
            }
        }
    }
}
