using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Menus
{
    /// <summary>
    /// The leisure (beauty/hairdresser) edition's shortcut keys: each runs the menu entry of the same meaning
    /// that a module registered (nothing when none did), or the leisure board's own action.
    /// </summary>
    public partial class MenuCommandConfig
    {
        /// <summary>The hand-over (交接班), as the board's header asks when it closes.</summary>
        public static void DoHandover(object parameter)
        {
            PosTouch.Views.ViewCommandExecutor.RunCommand(MenuRegisterManager.GetMenuCommand(MenuIds.Handover)?.Command, parameter);
        }

        public static ICommand Leisure_WholeSaleCommand { get { return MenuCommand(MenuIds.WholesaleMode); } }

        public static ICommand Leisure_HandOverCommand { get { return new ActionCommand(o => DoHandover(o)); } }

        public static ICommand Leisure_AddCustomerCommand { get { return MenuCommand(MenuIds.AddCustomer); } }

        public static ICommand Leisure_SaleTicketCommand { get { return MenuCommand(MenuIds.SalesTicket); } }

        /// <summary>The network orders (网单).</summary>
        public static ICommand Leisure_SocketOrderCommand { get { return MenuCommand(MenuIds.WebOrderMsg); } }

        public static ICommand Leisure_SystemSettingCommand { get { return MenuCommand(MenuIds.Setting); } }

        public static ICommand Leisure_AddInventoryCommand { get { return MenuCommand(MenuIds.AddInventory); } }

        public static ICommand Leisure_StocktakingCommand { get { return MenuCommand(MenuIds.Stocktaking); } }

        public static ICommand Leisure_ProductRequestCommand { get { return MenuCommand(MenuIds.ProductRequest); } }

        public static ICommand Leisure_EditProductCommand { get { return MenuCommand(MenuIds.EditProduct); } }

        /// <summary>Puts the focus on the board's member search box.</summary>
        public static ICommand Leisure_KeyWordFocusCommand
        {
            get
            {
                return new ActionCommand(o => LeisurePage.LeisureViewModel.Current.CustomerDetectViewModel?.SearchCustomerGetFocus?.Invoke());
            }
        }

        /// <summary>The list of shortcut keys (快捷键).</summary>
        public static ICommand Leisure_HotKeyCommand { get { return MenuCommand(MenuIds.HotKeys); } }

        public static ICommand Leisure_OpenCashboxCommand { get { return MenuCommand(MenuIds.OpenCashbox); } }

        public static ICommand Leisure_RefundCommand { get { return MenuCommand(MenuIds.Refund); } }

        /// <summary>An exchange starts from the sold ticket, in the sales tickets.</summary>
        public static ICommand Leisure_ExChangeCommand { get { return MenuCommand(MenuIds.SalesTicket); } }

        public static ICommand Leisure_TransferCommand { get { return MenuCommand(MenuIds.Transfer); } }

        public static ICommand Leisure_CashFlowCommand { get { return MenuCommand(MenuIds.CashFlow); } }

        public static ICommand Leisure_DiscardInventoryCommand { get { return MenuCommand(MenuIds.DiscardInventory); } }

        public static ICommand Leisure_SellOffCommand { get { return MenuCommand(MenuIds.SellOff); } }

        public static ICommand Leisure_ProduceCommand { get { return MenuCommand(MenuIds.Produce); } }

        public static ICommand Leisure_AppointmentCommand { get { return MenuCommand(MenuIds.Appointment); } }

        public static ICommand Leisure_RechargeCardCommand { get { return MenuCommand(MenuIds.RechargeCard); } }

        public static ICommand Leisure_PrePackageCommand { get { return MenuCommand(MenuIds.PrePackage); } }

        public static ICommand Leisure_BuyPromotionCouponCommand { get { return MenuCommand(MenuIds.PromotionCoupon); } }

        public static ICommand Leisure_BuyPrepaidCardCommand { get { return MenuCommand(MenuIds.PrepaidCard); } }

        public static ICommand Leisure_WriteOffCommand { get { return MenuCommand(MenuIds.WriteOff); } }

        public static ICommand OpenMessageCenterCommand { get { return MenuCommand(MenuIds.MessageCenter); } }

        public static ICommand OpenCustomerPayUpgradeCommand { get { return MenuCommand(MenuIds.MemberPayUpgrade); } }

        /// <summary>A ticket is printed again from the sales tickets.</summary>
        public static ICommand Leisure_TicketPrinterCommand { get { return MenuCommand(MenuIds.SalesTicket); } }

        public static ICommand Leisure_BarcodePrinterCommand { get { return MenuCommand(MenuIds.LabelPriceTag); } }

        /// <summary>The tickets not uploaded yet (未上传单据).</summary>
        public static ICommand Leisure_NotSentTicketCommand { get { return MenuCommand(MenuIds.UploadTicket); } }

        public static ICommand Leisure_AdditionalOrderCommand { get { return MenuCommand(MenuIds.AdditionalOrder); } }

        /// <summary>The category levels of the products are kept in the product editing.</summary>
        public static ICommand Leisure_LevelCategoryCommand { get { return MenuCommand(MenuIds.EditProduct); } }

        public static ICommand Leisure_PromotionLeadCommand { get { return MenuCommand(MenuIds.PromotionLead); } }

        public static ICommand Leisure_InventoryCheckCommand { get { return MenuCommand(MenuIds.InventoryCheck); } }
    }
}
