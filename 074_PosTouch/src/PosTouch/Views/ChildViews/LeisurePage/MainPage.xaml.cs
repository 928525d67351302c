/*
 * Lays out the leisure main page with a header area and a customer search panel. The panel is
 * placed either in grid (host right) or in grid1 (host right1, with the btnRight close button),
 * depending on whether CurrentPage reports the window state "Normal". ViewBinding stores the
 * LeisureViewModel, renders the header and the panel, and registers hot keys. Later resizes and
 * the member-info hot key place or re-show the panel, and btnRight hides it. RegisterAreas
 * registers the three area names with CurrentPage, and RenderView maps each name to its host
 * element.
 */
using PeltaLin.Core;
using PeltaLin.ApplicationServices;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels;
using PosTouch.ViewModels.LeisurePage;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.Menus;
using PosTouch.ViewModels.Customers.CustomerSearch;
using System.Windows.Threading;
using System.Security.Cryptography;
namespace PosTouch.Views.ChildViews.LeisurePage
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : UserControl, IWPFLayout
    {
        /// <summary>
        /// Set only in ViewBinding and null until then, which is why the resize handler checks it
        /// before touching its child view models.
        /// </summary>
        private LeisureViewModel tempViewModel;
        public MainPage()
        {
            InitializeComponent();

            // Every size change re-runs the panel placement below, so the placement follows the
            // page's current window state.
            SizeChanged += MainPage_SizeChanged;
        }

        private void MainPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // When the member-search feature is off, or before a view model is bound, the else
            // branch hides all three customer-panel elements.
            if (PosTouch.SelfHelpMode.MemberFace.EnableShowMemberSearch() && tempViewModel != null)
            {

                // In "Normal" state the panel goes to the ContentRight area with its close button
                // shown and grid hidden; any other state puts it in the Right area and hides
                // grid1. Each such resize creates a new CustomerDetectSearchViewForWPF bound to
                // the same CustomerDetectViewModel.
                if (CurrentPage?.GetWindowState() == "Normal")
                {
                    btnRight.Visibility = Visibility.Visible;
                    CurrentPage.RenderView(LayoutAreaName.LeisureMainPage_ContentRight, new Customers.CustomerDetect.CustomerDetectSearchViewForWPF(), tempViewModel.CustomerDetectViewModel);
                    grid.Visibility = Visibility.Hidden;
                    grid1.Visibility = Visibility.Visible;
                }
                else
                {
                    btnRight.Visibility = Visibility.Hidden;
                    CurrentPage.RenderView(LayoutAreaName.LeisureMainPage_Right, new Customers.CustomerDetect.CustomerDetectSearchViewForWPF(), tempViewModel.CustomerDetectViewModel);
                    grid.Visibility = Visibility.Visible;
                    grid1.Visibility = Visibility.Hidden;
                }
                // Set in both branches, so a resize turns the flag back on even after
                // btnRight_Click cleared it.
                tempViewModel.NormalHeaderViewModel.IsShowCustomer = true;

            }
            else
            {

                btnRight.Visibility = grid.Visibility = grid1.Visibility = Visibility.Hidden;
            }
        }

        #region IWPFLayout Members

        public IPage CurrentPage
        {
            get;
            set;
        }

        /// <summary>
        /// Registers this layout for the Header, Right and ContentRight areas; CurrentPage must be
        /// assigned before this runs.
        /// </summary>
        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, LayoutAreaName.LeisureMainPage_Header, LayoutAreaName.LeisureMainPage_Right, LayoutAreaName.LeisureMainPage_ContentRight);
        }


        public IViewLocator ViewLocator
        {
            get;
            set;
        }


        /// <summary>
        /// Maps each area name to its host: Header to header, Right to right, and ContentRight to
        /// right1. Showing a side area also makes its grid visible, and ContentRight also shows
        /// btnRight. Area names not listed are ignored.
        /// </summary>
        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {

            switch (areaName)
            {
                case LayoutAreaName.LeisureMainPage_Header:
                    this.DoRenderView(header, view, viewModel);
                    break;

                case LayoutAreaName.LeisureMainPage_Right:
                    this.DoRenderView(right, view, viewModel);
                    grid.Visibility = Visibility.Visible;
                    break;
                case LayoutAreaName.LeisureMainPage_ContentRight:
                    this.DoRenderView(right1, view, viewModel);
                    grid1.Visibility = Visibility.Visible;
                    btnRight.Visibility = Visibility.Visible;
                    break;
            }
        }


        /// <summary>
        /// Ignores null and any input that is not a LeisureViewModel. Otherwise it sets the
        /// DataContext, renders a new MainPageHeader with the shopping cart header view model,
        /// places the customer panel by window state, and then registers hot keys. tempViewModel is
        /// assigned first because the member-info command and the other handlers read it.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
            { return; }

            if (viewModel is LeisureViewModel)
            {
                tempViewModel = viewModel as LeisureViewModel;
                this.DataContext = tempViewModel;
                CurrentPage.RenderView(LayoutAreaName.LeisureMainPage_Header, new MainPageHeader(), tempViewModel.ShoppingcartHeaderViewModel);
                // Unlike the resize handler, this does not toggle grid or grid1 directly, so their
                // visibility here comes only from RenderView and the XAML.
                if (CurrentPage?.GetWindowState() == "Normal")
                {
                    CurrentPage.RenderView(LayoutAreaName.LeisureMainPage_ContentRight, new Customers.CustomerDetect.CustomerDetectSearchViewForWPF(), tempViewModel.CustomerDetectViewModel);
                }
                else
                {
                    CurrentPage.RenderView(LayoutAreaName.LeisureMainPage_Right, new Customers.CustomerDetect.CustomerDetectSearchViewForWPF(), tempViewModel.CustomerDetectViewModel);
                }


                this.InitHotKey();

            }
        }


        #endregion

        private void InitHotKey()
        {
            // Hot key settings come from the repository resolved through ObjectsContainer. Three
            // stored entries are adjusted and written back before any command is registered.
            var customerController = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IHotKeyRepository>(false);

            var setHotKeys = new List<HotKey>();

            // Leisure_Income is set to Ctrl+Shift+Enter on every binding, overwriting whatever was
            // stored; the WinForms Keys value is stored as an int.
            var customerSearchHotKey = customerController.Get(HotKeyActionType.Leisure_Income);
            customerSearchHotKey.KeyModifier = KeyModifiers.Ctrl | KeyModifiers.Shift;
            customerSearchHotKey.Keys = (int)System.Windows.Forms.Keys.Enter;
            setHotKeys.Add(customerSearchHotKey);

            // HideWindow is forced to Shift+Escape and is later bound to the header's LockCommand.
            var exitCardHotKey = customerController.Get(HotKeyActionType.HideWindow);
            exitCardHotKey.KeyModifier = KeyModifiers.Shift;
            exitCardHotKey.Keys = (int)System.Windows.Forms.Keys.Escape;
            setHotKeys.Add(exitCardHotKey);

            var changeSaleTypeHotKey = customerController.Get(HotKeyActionType.ChangeSaleType);
            // Only the display flag changes here: IsShow becomes 0 for the ChangeSaleType hot key,
            // and its key combination is left as stored.
            changeSaleTypeHotKey.IsShow = 0;
            setHotKeys.Add(changeSaleTypeHotKey);

            // All three changes are saved in one Update call with the array of modified entries.
            customerController.Update(setHotKeys.ToArray());

            // The manager is created for this control and maps each HotKeyActionType to a command.
            // A new manager is created each time ViewBinding runs with a LeisureViewModel.
            AppHotKeyManager appHotKeyManager = new AppHotKeyManager(this);

            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_WholeSale, MenuCommandConfig.Leisure_WholeSaleCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_LogOff, MenuCommandConfig.Leisure_HandOverCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_NewCustomer, MenuCommandConfig.Leisure_AddCustomerCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_SaleTicket, MenuCommandConfig.Leisure_SaleTicketCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_OrderStatus, MenuCommandConfig.Leisure_SocketOrderCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Settings, MenuCommandConfig.Leisure_SystemSettingCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_ReceivingGoodState, MenuCommandConfig.Leisure_AddInventoryCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Inventory, MenuCommandConfig.Leisure_StocktakingCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_ProductApply, MenuCommandConfig.Leisure_ProductRequestCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_ProductEdit, MenuCommandConfig.Leisure_EditProductCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_FocusSearch, MenuCommandConfig.Leisure_KeyWordFocusCommand);
            // Leisure_ClickMemberInfo uses this page's own command below, because showing the
            // customer panel needs this control's elements.
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_ClickMemberInfo, Leisure_CustomerClickCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_HideKeyboard, MenuCommandConfig.Leisure_HotKeyCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_OpenCash, MenuCommandConfig.Leisure_OpenCashboxCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Back, MenuCommandConfig.Leisure_RefundCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Exchange, MenuCommandConfig.Leisure_ExChangeCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Transfer, MenuCommandConfig.Leisure_TransferCommand);
            // Leisure_Income, reconfigured above to Ctrl+Shift+Enter, runs the cash flow command.
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Income, MenuCommandConfig.Leisure_CashFlowCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_ProductDomei, MenuCommandConfig.Leisure_DiscardInventoryCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Sell, MenuCommandConfig.Leisure_SellOffCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Produce, MenuCommandConfig.Leisure_ProduceCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Appointment, MenuCommandConfig.Leisure_AppointmentCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_MemberCardInValue, MenuCommandConfig.Leisure_RechargeCardCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Preorder, MenuCommandConfig.Leisure_PrePackageCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_MarketingCoupon, MenuCommandConfig.Leisure_BuyPromotionCouponCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_PrepaidCard, MenuCommandConfig.Leisure_BuyPrepaidCardCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_ProductCancel, MenuCommandConfig.Leisure_WriteOffCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_Chat, MenuCommandConfig.OpenMessageCenterCommand);

            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_CustomerRecharge, MenuCommandConfig.OpenCustomerPayUpgradeCommand);

            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_TicketPrinter, MenuCommandConfig.Leisure_TicketPrinterCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_BarcodePrinter, MenuCommandConfig.Leisure_BarcodePrinterCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_NotSentTicket, MenuCommandConfig.Leisure_NotSentTicketCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_AdditionalOrder, MenuCommandConfig.Leisure_AdditionalOrderCommand);

            // HideWindow and CloseWindow are bound to commands on the static
            // ShoppingcartHeaderViewModel.Current instance rather than on MenuCommandConfig.
            appHotKeyManager.RegisterHotKey(HotKeyActionType.HideWindow, ShoppingcartHeaderViewModel.Current.LockCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.CloseWindow, ShoppingcartHeaderViewModel.Current.CloseCommand);

            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_AddCategoryLevel, MenuCommandConfig.Leisure_LevelCategoryCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_PromotionLead, MenuCommandConfig.Leisure_PromotionLeadCommand);
            appHotKeyManager.RegisterHotKey(HotKeyActionType.Leisure_StockTransfer, MenuCommandConfig.Leisure_InventoryCheckCommand);

        }

        /// <summary>
        /// Hides only grid1 and the close button, then clears IsShowCustomer; grid and the Right
        /// area are left as they are. The next resize or member-info hot key can show the panel
        /// again.
        /// </summary>
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            grid1.Visibility = btnRight.Visibility = Visibility.Hidden;
            tempViewModel.NormalHeaderViewModel.IsShowCustomer = false;
        }

        /// <summary>
        /// Each read builds a new ActionCommand, and InitHotKey reads it once, so the registered
        /// hot key keeps that single instance.
        /// </summary>
        private IViewCommand Leisure_CustomerClickCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Acts only when member search is enabled and the window state is "Normal"; in
                    // any other state the hot key does nothing. The steps repeat the resize
                    // handler's Normal branch, including setting IsShowCustomer.
                    if (PosTouch.SelfHelpMode.MemberFace.EnableShowMemberSearch())
                    {

                        if (CurrentPage?.GetWindowState() == "Normal")
                        {
                            btnRight.Visibility = Visibility.Visible;
                            CurrentPage.RenderView(LayoutAreaName.LeisureMainPage_ContentRight, new Customers.CustomerDetect.CustomerDetectSearchViewForWPF(),
                                                 tempViewModel.CustomerDetectViewModel);
                            grid.Visibility = Visibility.Hidden;
                            grid1.Visibility = Visibility.Visible;
                            tempViewModel.NormalHeaderViewModel.IsShowCustomer = true;
                        }
                    }
                });
            }
        }
    }
}
