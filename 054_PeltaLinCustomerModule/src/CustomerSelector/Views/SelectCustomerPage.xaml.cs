/*
 * Code-behind for the customer selection window. SetPageData must run before the window loads: it
 * initializes the view model, binds it and links it back to the window, and OnLoaded does nothing
 * without it. OnLoaded wires the card reader's search service and the message controller into the
 * view model, registers callbacks for the selected customer, confirmation and optional
 * add-customer navigation, queues the default search, loads up to four history customers and binds
 * Escape to Close. Closing turns the reader off, runs the view model's close command and logs the
 * trace id. The page also toggles the screen keyboard behind a permission check and places the
 * settings popup.
 */
using PeltaLin.Core;
using PeltaLin.CustomerModule.CustomerSelector.Models;
using PeltaLin.CustomerModule.CustomerSelector.ViewModels;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.TraceLog.Services;

namespace PeltaLin.CustomerModule.CustomerSelector.Views
{
    /// <summary>
    /// SelectCustomerPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectCustomerPage : WindowEx
    {
        /// <summary>
        /// Set by SetPageData and cleared when the window closes.
        /// </summary>
        private CustomerEditViewModel _customerEditViewModel;

        public SelectCustomerPage()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// 新增会员操作
        /// </summary>
        public Action<string> GotoAddCustomer { get; set; }

        /// <summary>
        /// 设置页面数据
        /// </summary>
        /// <param name="customerEditViewModel"></param>
        public void SetPageData(CustomerEditViewModel customerEditViewModel)
        {
            //初始化数据--只需要执行一次
            customerEditViewModel.InitData();
            _customerEditViewModel = customerEditViewModel;

            this.DataContext = _customerEditViewModel;
            _customerEditViewModel.Window = this;
            // The checkbox mirrors the reader's current screen-keyboard flag.
            OpenKeyboard.IsChecked = CardReader.AllowUseScreenKeyboard;
        }

        protected override void OnLoaded()
        {
            if (_customerEditViewModel == null)
            {
                return;
            }
            
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            messageController.SetOwner(this);
            var customerSearchService = this.CardReader.CustomerSearchService;
            // The add-customer callback is passed only when GotoAddCustomer is set; otherwise the
            // service receives null.
            Action<string> gotoAddCustomer = null;
            if (this.GotoAddCustomer!=null)
            {
                gotoAddCustomer = OpenAddCustomer;
            }
            _customerEditViewModel.CustomerSearchService = customerSearchService;
            _customerEditViewModel.MessageController = messageController;
            customerSearchService.SetCallback(() =>
            {
                // Yields the Customer of the first selected list item, or null when nothing is
                // selected.
                return _customerEditViewModel.Customers.FirstOrDefault(o => o.IsSelected)?.Customer;
            }, _customerEditViewModel.Confirm, gotoAddCustomer);

            // Queued with BeginInvoke, so the default search runs after OnLoaded returns; a null
            // or empty DefalutCustomerNumber skips the search.
            UIKit.Extensions.BeginInvoke(this.Dispatcher, () =>
            {
                if (!string.IsNullOrEmpty(DefalutCustomerNumber))
                {
                    customerSearchService.SearchText(DefalutCustomerNumber,false);
                }
            });
            var historyCustomers = customerSearchService.LastUsedCustomers(4);
            if (_customerEditViewModel != null)
            {
                _customerEditViewModel.SetHistoryCustomers(historyCustomers);
            }
            
            this.AddShortcutKeyPreview(new ShortcutKeyInfo(new KeyGesture(Key.Escape), Close));
        }

        /// <summary>
        /// Runs the caller's add-customer action with the keyword, then closes this selector.
        /// </summary>
        private void OpenAddCustomer(string keyword)
        {
            if (this.GotoAddCustomer != null)
            {
                this.GotoAddCustomer(keyword);
                this.Close();
            }
        }
        /// <summary>
        /// 切换键盘显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenKeyboard_Click(object sender, RoutedEventArgs e)
       {
            // Without the display-keyboard permission, the keyboard is closed and both the flag
            // and the checkbox are forced off, whatever the click meant. Otherwise the flag flips:
            // false becomes true and the keyboard opens on CardReader.
            var cashierService = InstanceFactory.Current.GetInstance<ICashierServices>();
            var authRet = cashierService.Authentication(CashierAuthKey.AuthDisplayKeyboard);

            if (!authRet)
            {
                ScreenKeyboard.Close();
                CardReader.AllowUseScreenKeyboard =false;
                OpenKeyboard.IsChecked = false;
                return;
            }
            CardReader.AllowUseScreenKeyboard = !CardReader.AllowUseScreenKeyboard;
            if (CardReader.AllowUseScreenKeyboard)
            {
                ScreenKeyboard.Show(CardReader);
            }
            else
            {
                ScreenKeyboard.Close();
            }
        }

        /// <summary>
        /// 页面关闭，判断是否已选会员，刷新数据。 end From_source: MR #33244
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowEx_Closed(object sender, EventArgs e)
        {
            // The reader is turned off and its callback cleared before the null check, so this
            // also happens when no page data was set.
            this.CardReader.TurnOff();
            this.CardReader.OnReadCardNumber = null;

            if (_customerEditViewModel == null)
            {
                return;
            }
            _customerEditViewModel.ClosePageCommand.Execute(null);
            // The trace id is read before the view model is cleared; it falls back to 0.
            long traceId = _customerEditViewModel?.TraceId ?? 0L;
            this._customerEditViewModel = null;

            TraceLogger.Current.CloseCustomerSearchView(traceId, "关闭会员搜索页");
        }
        /// <summary>
        /// 默认查询，当为null时， 不进行查询
        /// end From_source: MR #33244
        /// </summary>
        public string DefalutCustomerNumber { get; set; }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            // The popup is 400 wide and as tall as the window.
            PopupSetting.Width = 400;
            PopupSetting.Height = RenderSize.Height;
            // 设置 Popup 的位置
            PopupSetting.PlacementTarget = this;
            PopupSetting.Placement = PlacementMode.Custom;
            PopupSetting.CustomPopupPlacementCallback += OnSetPopupSettingLocation;
            PopupSettingTitle.CloseCommand = new ActionCommand(OnCloseSettings);

            // 打开
            PopupSetting.IsOpen = true;
        }
        private CustomPopupPlacement[] OnSetPopupSettingLocation(Size popupSize, Size targetSize, System.Windows.Point offset)
        {
            // 设置 为靠 右上角
            var dx = targetSize.Width - popupSize.Width;
            //from_source：MR#25222 The displacement of the member selection boundary was off. 
            var placement1 = new CustomPopupPlacement(new System.Windows.Point(dx,0), PopupPrimaryAxis.Horizontal);
            return new[] { placement1 };
        }
        /// <summary>
        /// 关闭设置弹窗
        /// </summary>
        /// <param name="obj"></param>
        private void OnCloseSettings(object obj)
        {
            PopupSetting.IsOpen = false;
        }
        private void CustomerSelectorViewSetting_Changed(object sender, RoutedEventArgs e)
        {
            // Settings are reloaded only while the window is visible and the reader has a search
            // service.
            if (this.IsVisible && CardReader.CustomerSearchService != null)
            {
                this.CardReader.CustomerSearchService.SettingLoad();
            }
        }
        private void CardReader_CustomersChanged(object sender, RoutedEventArgs e)
        {
            // Only CustomerChangedRoutedEventArgs are handled; any other args are ignored.
            if (e is CustomerChangedRoutedEventArgs args)
            {
                _customerEditViewModel.SetCustomers(args.customers,args.usedCustomer);
            }
        }

        private void btnNewCustomer_Click(object sender, RoutedEventArgs e)
        {
            // Marks the search as coming from add-customer before the reader's search command
            // runs.
            this._customerEditViewModel.CustomerSearchService.IsFromAddCustomer = true;
            this.CardReader.SearchCommand.Execute(null);
        }
    }
}
