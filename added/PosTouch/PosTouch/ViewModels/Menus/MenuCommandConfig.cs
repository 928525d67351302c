using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Menus
{
    /// <summary>
    /// The menu commands the till's screens and shortcut keys run outside the menus: each runs the command of
    /// the menu entry a module registered (MenuRegisterManager), nothing when no module registered it.
    /// </summary>
    public partial class MenuCommandConfig
    {
        private static ICommand MenuCommand(MenuIds menuId)
        {
            return new ActionCommand(o => PosTouch.Views.ViewCommandExecutor.RunCommand(MenuRegisterManager.GetMenuCommand(menuId)?.Command, o));
        }

        /// <summary>The cash flow of the till (收支).</summary>
        public static ICommand Retail_CashFlowCommand
        {
            get { return MenuCommand(MenuIds.CashFlow); }
        }

        /// <summary>Label and barcode printing.</summary>
        public static ICommand Retail_BarcodePrinterCommand
        {
            get { return MenuCommand(MenuIds.LabelPriceTag); }
        }

        /// <summary>The store's notices (the message center).</summary>
        public static ICommand Retail_AnnouncementCommand
        {
            get { return MenuCommand(MenuIds.MessageCenter); }
        }

        /// <summary>A recharge of a member entered with the date it was made (补充值): the recharge screen asks for the date.</summary>
        public static ICommand AdditionalRechargeDateTimeCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    var customer = GlobalProperty.CURRENTCUSTOMER;
                    new RequestRechargeEvent().RaiseEvent(new RequestRechargeArgs
                    {
                        Customer = customer != null && customer.UId != 0 ? customer : null,
                        AdditionalRechargeDateTime = System.DateTime.Now
                    });
                });
            }
        }
    }
}
