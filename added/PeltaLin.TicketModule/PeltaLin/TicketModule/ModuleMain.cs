using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.TicketModule.Views;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule
{
    /// <summary>
    /// 【模块入口文件】 The ticket module's entry (ModuleManager loads PeltaLin.TicketModule.dll from the
    /// module list and calls Init). Held in no part: written from the request the other modules raise for
    /// the module's ticket view, TicketModuleEvent (054 CustomerCouponHistoryViewModel asks for the ticket a
    /// coupon was used on, by its number and the account it was sold under). The view is the ticket
    /// history (HistoricalTicketPage over TicketPageViewModel3), searching the local tickets, then the
    /// store's, as its default selector does, opened over the caller's window.
    /// </summary>
    public class ModuleMain : PeltaLin.PluginManage.IModule
    {
        public bool Init()
        {
            new TicketModuleEvent().AddEventHandler(OpenTicketView, ThreadOption.PublisherThread, true);
            return true;
        }

        /// <summary>Nothing is kept between sessions, so there is nothing to reset.</summary>
        public bool Reset()
        {
            return true;
        }

        private void OpenTicketView(TicketModuleArgs args)
        {
            if (args == null)
            {
                return;
            }
            var selector = new DefaultTicketSelectorViewModel
            {
                SearchKeyword = args.SearchKeyword,
                SearchTicketUserId = args.SearchTicketUserId
            };
            var viewModel = new TicketPageViewModel3(selector) { CurrentTicketOperation = args.ticketOperateEnum };
            var page = new HistoricalTicketPage();
            page.SetPageData(viewModel);
            NavigationWindowService.ShowDialogWindow(page, args);
        }
    }
}
