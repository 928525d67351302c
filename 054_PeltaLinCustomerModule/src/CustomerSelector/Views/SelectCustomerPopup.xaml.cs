/*
 * A WPF popup side panel that switches between a customer search view and a customer detail view,
 * and passes customer-selection calls on to a bound handler. Opening is driven by IsOpenPopup,
 * which is applied to the underlying IsOpen only after the control has loaded, and each open or
 * close is written to the trace logger under the cart's uid. Loaded builds the search view model
 * and subscribes to face-recognition and selected-customer events. Those events, the title bar
 * buttons and the handler callbacks move the panel between its two views, while custom placement
 * pins it to the right edge of the window's root visual.
 */
using PeltaLin.CustomerModule.CustomerDetails.ViewModels.CustomerDetailPanel;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.TraceLog.Services;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.CustomerModule.CustomerSelector.Views {
    /// <summary>
    /// SelectCustomerPopup.xaml 的交互逻辑
    /// </summary>
    public partial class SelectCustomerPopup : PopupEx, ICustomerSelectorActionHander {

        #region Field
        private CustomerEditViewModel customerEditViewModel;
        /// <summary>
        /// Static, so it is shared by every instance: the last Shoppingcart assigned through the
        /// CLR setter decides the trace id used for logging and for new view models.
        /// </summary>
        private static long traceId = 0;
        private SelectedCustomerChangedEvent selectedCustomerChangedEvent;
        #endregion

        #region DependencyProperty
        public static readonly DependencyProperty IsOpenPopupProperty =
            DependencyProperty.Register("IsOpenPopup", typeof(bool), typeof(SelectCustomerPopup),
            new PropertyMetadata(false, OnIsOpenPopupChanged));

        public bool IsOpenPopup {
            get { return (bool)GetValue(IsOpenPopupProperty); }
            set { SetValue(IsOpenPopupProperty, value); }
        }

        /// <summary>
        /// Before the control is loaded, a change only updates the property;
        /// SelectCustomerPopup_Loaded applies it later. Logging happens only when IsOpen really
        /// changes.
        /// </summary>
        private static void OnIsOpenPopupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var popup = d as SelectCustomerPopup;
            if (popup != null) {
                var isOpen = popup.IsOpenPopup;
                if (popup.IsLoaded && popup.IsOpen != isOpen) {
                    popup.IsOpen = isOpen;
                    SetTraceLogger(isOpen);
                }
            }
        }

        private static void SetTraceLogger(bool isOpen) {
            if (isOpen) {
                TraceLogger.Current.OpenCustomerSearchPanel(traceId, "打开会员侧边栏");
            } else {
                TraceLogger.Current.CloseCustomerSearchPanel(traceId, "关闭会员侧边栏");
            }
        }

        /// <summary>
        /// 防止自个儿给自个儿设置 Visibility
        /// </summary>
        private static object CoerceVisibility(DependencyObject d, object value) {
            // Every value coerces to Hidden, so setting Visibility on this element has no effect;
            // what the user sees is governed by IsOpen instead.
            return Visibility.Hidden;
        }
        //DependencyProperty ==> End
        static SelectCustomerPopup() {
            // Registers Hidden as the default and attaches the coercion above for this type only.
            VisibilityProperty.OverrideMetadata(typeof(SelectCustomerPopup), new FrameworkPropertyMetadata(Visibility.Hidden, null, CoerceVisibility));
        }

        public SelectCustomerPopup() {
            InitializeComponent();

            titleBar.CloseCommand = new RelayCommand(() => {
                ClosePopup();
            });
            titleBar.BackCommand = new RelayCommand(OnBack);

            this.Loaded += SelectCustomerPopup_Loaded;
            this.Closed += SelectCustomerPopup_Closed;
            // Custom placement makes the popup ask OnSetPopupSettingLocation for its position on
            // every placement pass.
            this.Placement = PlacementMode.Custom;
            this.CustomPopupPlacementCallback += OnSetPopupSettingLocation;
        }

        private void SelectCustomerPopup_Closed(object sender, EventArgs e) {
            // Invalidating measure on close lets the next opening lay out again from scratch.
            base.InvalidateMeasure();
        }
        #endregion

        #region CustomerSelector
        public ICustomerPanelSelectorActionHander CustomerSelectorActionHander {
            get { return (ICustomerPanelSelectorActionHander)this.GetValue(CustomerSelectorActionHanderProperty); }
            set { this.SetValue(CustomerSelectorActionHanderProperty, value); }
        }

        public IShoppingcart Shoppingcart {
            get { return (IShoppingcart)GetValue(ShoppingcartProperty); }
            set {
                SetValue(ShoppingcartProperty, value);
                // WPF bindings call SetValue directly and skip this setter, so traceId only
                // follows assignments made in code.
                traceId = value.Shoppingcart.Uid;
            }
        }


        public static readonly DependencyProperty CustomerSelectorActionHanderProperty =
            DependencyProperty.Register("CustomerSelectorActionHander", typeof(ICustomerPanelSelectorActionHander),
            typeof(SelectCustomerPopup));

        public static readonly DependencyProperty ShoppingcartProperty =
           DependencyProperty.Register("Shoppingcart", typeof(IShoppingcart), typeof(SelectCustomerPopup));

        #endregion

        #region Loaded
        private CustomPopupPlacement[] OnSetPopupSettingLocation(Size popupSize, Size targetSize, Point offset) {
            // Aligns the popup's right edge with the target's right edge: for a target 1366 wide
            // and a popup 342 wide, newX is 1024.
            var newX = targetSize.Width - popupSize.Width;
            this.Height = targetSize.Height;
            border.Height = targetSize.Height;
            border.Width = 342;
            // On targets wider than 1024 while open, the width follows the grid; otherwise NaN
            // lets the popup size to its content.
            if (targetSize.Width > 1024 && this.IsOpen) {
                this.Width = grid.Width;
            } else {
                this.Width = Double.NaN;
            }
            var placement = new CustomPopupPlacement(new Point(newX, 0), PopupPrimaryAxis.Horizontal);
            return new CustomPopupPlacement[] { placement };
        }

        private void SelectCustomerPopup_Loaded(object sender, RoutedEventArgs e) {
            // Deferred through the dispatcher so the presentation source and root visual exist.
            // Moving HorizontalOffset away and back forces the popup to run placement again
            // against the new target.
            Dispatcher.BeginInvoke(() => {
                var source = PresentationSource.FromDependencyObject(this);
                this.PlacementTarget = source.RootVisual as UIElement;
                this.HorizontalOffset = this.HorizontalOffset - 1;
                this.HorizontalOffset = this.HorizontalOffset + 1;

            });

            // Applies an IsOpenPopup value that OnIsOpenPopupChanged skipped because the control
            // was not yet loaded.
            if (IsOpenPopup) {
                this.IsOpen = true;
                SetTraceLogger(true);
            }
            // The view model receives this popup as its action handler, so selections made in the
            // search view come back through the explicit interface members below.
            customerEditViewModel = new CustomerEditViewModel(this) { TraceId = traceId };
            SearchView.SetPageData(customerEditViewModel);
            SearchView.Visibility = Visibility.Visible;
            DetailView.Visibility = Visibility.Hidden;
            titleBar.Title = TitleBarOptions.GetSubtitle(SearchView);

            AIFaceEvent aiFaceEvent = new AIFaceEvent();
            // Removing before adding keeps a repeated Loaded from stacking duplicate handlers.
            aiFaceEvent.RemoveEventHandler(AIFaceEventChanged);
            aiFaceEvent.AddEventHandler(AIFaceEventChanged, ThreadOption.UIThread);

            selectedCustomerChangedEvent = EventAggregatorFactory.GetInstance().GetEvent<SelectedCustomerChangedEvent>();
            // Same remove-then-add pattern as above, so each selected-customer change is handled
            // once.
            selectedCustomerChangedEvent.Unsubscribe(this.OnSelectedCustomerChanged);
            selectedCustomerChangedEvent.Subscribe(this.OnSelectedCustomerChanged, ThreadOption.UIThread);
        }

        /// <summary>
        /// 会员弹窗打开一段时间未操作后，人脸识别完成后调用关闭会员弹窗
        /// </summary>
        /// <param name="args"></param>
        private void AIFaceEventChanged(AIFaceEventArgs args) {
            if (args == null) {
                return;
            }

            // While the main window is shown, the search view's timer runs only while a face is
            // detected.
            if (args.AIFaceOperateType == AIFaceOperateType.HideScanShowMainWindow) {//显示主界面时关闭打开的会员弹窗
                if (args.IsDetectFace) {
                    SearchView.SetTimerStart();
                } else {
                    SearchView.SetTimerStop();
                }
            } else if (args.AIFaceOperateType == AIFaceOperateType.CloseCustomerWindow) {
                // From the detail view this returns to search; from the search view it closes the
                // panel.
                this.OnBack();//关闭会员详情返回会员查询界面
            }
        }

        #endregion

        #region 客显操作
        private void OnSelectedCustomerChanged(SelectedCustomerChangedEventArgs args) {
            if (args == null) {
                return;
            }

            var systemRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // The panel reacts only when this setting equals "1".
            var isCustomeDisplay = systemRepository.EqualsValue(SystemSettingKey.EnableAIFaceCustomerDisplay, "1");

            if (args.IsRefreshRightCustomer && isCustomeDisplay) {
                // Opens through IsOpen directly, leaving IsOpenPopup unchanged.
                if (!this.IsOpenPopup) {
                    this.IsOpen = true;
                }

                this.OnCustomerChanged(args.PreviousCustomer, args.CurrentSelectedCustomer);
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// 关闭会员侧边栏
        /// </summary>
        private void ClosePopup() {
            this.IsOpen = false;
            SetTraceLogger(false);
        }

        /// <summary>
        /// 返回时
        /// </summary>
        private void OnBack() {
            // Back has two meanings: close the panel when search is already showing, or return
            // from the detail view to search.
            if (SearchView.IsVisible) {
                ClosePopup();
            } else {
                // Clears the search results and the detail view's current customer, so the search
                // view does not show stale data on return.
                customerEditViewModel.ClearCustomerList();
                SearchView.Visibility = Visibility.Visible;
                DetailView.Visibility = Visibility.Hidden;
                if (DetailView.DataContext is CustomerPanelDetailsViewModel) {
                    var customerView = DetailView.DataContext as CustomerPanelDetailsViewModel;
                    DetailView.ClearCurrentCustomer(customerView);
                }
                titleBar.Title = TitleBarOptions.GetSubtitle(SearchView);
            }
        }
        #endregion

        protected override Size ArrangeOverride(Size finalSize) {
            // Queues the same offset nudge after each arrange so the popup's position tracks size
            // changes.
            Dispatcher.BeginInvoke(() => {
                this.HorizontalOffset = this.HorizontalOffset - 1;
                this.HorizontalOffset = this.HorizontalOffset + 1;
            });
            // A closed popup drops any fixed width set by placement, so it measures afresh on the
            // next opening.
            if (!IsOpen) {
                Width = Double.NaN;
            }
            return base.ArrangeOverride(finalSize);
        }

        #region ICustomerSelectorActionHander
        Customer ICustomerSelectorActionHander.Customer {
            // Null-safe when no handler is bound. ChangeCustomer and OnCustomerChanging
            // dereference the handler directly, so they need it set.
            get { return CustomerSelectorActionHander?.Customer; }
        }

        bool ICustomerSelectorActionHander.ChangeCustomer(Customer customer, out string msg) {
            return CustomerSelectorActionHander.ChangeCustomer(customer, out msg);
        }

        bool ICustomerSelectorActionHander.OnCustomerChanging(Customer currentCustomer, Customer newCustomer) {
            return CustomerSelectorActionHander.OnCustomerChanging(currentCustomer, newCustomer);
        }

        void ICustomerSelectorActionHander.OnCustomerChanged(Customer previousCustomer, Customer currentCustomer) {
            OnCustomerChanged(previousCustomer, currentCustomer);
        }

        private void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer) {
            // A null customer only switches back to search; the bound handler is not notified in
            // this case.
            if (currentCustomer == null) {
                DetailView.Visibility = Visibility.Hidden;
                SearchView.Visibility = Visibility.Visible;
            } else {
                // A fresh details view model is built for each change and filled with the customer
                // and the current cart before it becomes the DataContext.
                var panelViewModel = new CustomerPanelDetailsViewModel(CustomerSelectorActionHander, traceId);
                panelViewModel.Init(currentCustomer, Shoppingcart);

                DetailView.DataContext = panelViewModel;
                DetailView.Visibility = Visibility.Visible;
                SearchView.Visibility = Visibility.Hidden;
                titleBar.Title = TitleBarOptions.GetSubtitle(DetailView);

                // The handler is notified only after the detail view is shown, and IsSelected is
                // set last of all.
                CustomerSelectorActionHander.OnCustomerChanged(previousCustomer, currentCustomer);
                panelViewModel.IsSelected = true;
            }
        }
        #endregion
    }
}
