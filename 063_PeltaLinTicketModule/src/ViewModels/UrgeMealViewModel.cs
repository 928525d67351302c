/*
 * Implements the urge-dish operation for one ticket item, identified by its UId, on a given ticket
 * view model. It can run only in the Retail industry version, for tickets that are neither
 * reversed nor refunds and whose item has at least one configured printer. Executing it requires
 * kitchen tickets to exist and the user to confirm. The item is then sent to the KDS when one
 * exists, and always to the kitchen ticket printer.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.TicketModule.Models;
using PeltaLin.UIKit.Controls;

using PosTouch;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.TicketModule.ViewModels
{
    class UrgeMealViewModel : TicketOperationViewModel
    {
        long _ticketItemUid;

        public UrgeMealViewModel(long ticketItemUid, TicketViewModel3 ticketViewModel)
        {
            _ticketItemUid = ticketItemUid;
            this.TicketViewModel = ticketViewModel;
        }

        protected override bool CanExecuteOperation(TicketViewModel3 ticketViewModel, out string message)
        {
            // A base failure or a non-Retail version ends in false. In that case message keeps
            // whatever the base check produced.
            if (base.CanExecuteOperation(ticketViewModel, out message)
                && PosClientContext.IndustryVersion == IndustryVersion.Retail)
            {
                Ticket ticket = ticketViewModel.Ticket;
                if (ticket.Reversed == 1)
                {
                    message = LocalizeExtensions.Localize("反结账单据不支持催菜！");
                    return false;
                }
                // Refund values 1 and 3 both block urging; any other value passes this check.
                if (ticket.Refund == 1 || ticket.Refund == 3)
                {
                    message = LocalizeExtensions.Localize("退货单据不支持催菜！");
                    return false;
                }
                // A missing item, or an item with no printer UIds, falls through to false without
                // setting a new message.
                var ticketItem = this.TicketItems.FirstOrDefault(o => o.UId == _ticketItemUid);
                if (ticketItem != null)
                {
                    var printUIds = ProductPrinterManager.GetPrinterUIdsByProductUId(ticketItem.ProductUId);
                    if (printUIds != null && printUIds.Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override bool ExecuteCore()
        {
            // This is checked before the confirmation dialog, so the user is never asked to
            // confirm an urge that cannot reach the kitchen.
            if (!ProductPrinterManager.IsExistsKitchenTicket)
            {
                MessageController.Alert(LocalizeExtensions.Localize("当前没有设置厨打，催单无法通知到厨房！"));
                return false;
            }
            if (MessageController.OKCancel(LocalizeExtensions.Localize("确认向厨房催促该单品，厨房将会再次收到此通知！"),
                LocalizeExtensions.Localize("催菜操作确认"),
                LocalizeExtensions.Localize("催菜"),
                LocalizeExtensions.Localize("取消")) != MessageBoxResult.OK)
            {
                return false;
            }
            // The item is looked up again after confirmation. If it is no longer found, the method
            // returns false even though the user confirmed.
            var ticketItem = this.TicketItems.FirstOrDefault(o => o.UId == _ticketItemUid);
            if (ticketItem != null && ProductPrinterManager.IsExistsKitchenTicket)
            {
                if (ProductPrinterManager.IsExistKDS)
                {
                    // The KDS controller is disposed immediately after it queues the item with the
                    // UpdatedTableNumber state.
                    using (var kds = new PosTouch.P.KitchenDisplayController())
                    {
                        kds.AddToKitchenPrint(this.Ticket, new List<TicketItem>() { ticketItem }, KitchenOrderState.UpdatedTableNumber);
                    }
                }
                // The kitchen print runs whether or not a KDS exists, so when both are configured
                // the item goes to each.
                PosTouch.P.KitchenTicketController controller = new PosTouch.P.KitchenTicketController();
                controller.AddToKitchenPrint(Ticket, new List<TicketItem>() { ticketItem }, null, 2);
                return true;
            }
            return false;
        }

        protected override void WriteInfoLog(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            // Empty messages are skipped. Other messages are tagged with the ticket's Sn, or null
            // when there is no ticket, and with the urge-dish description.
            Logger.Info(LogBuilder.Create(Ticket?.Sn).AddDescriptionTag("催菜").AddMessage(message ?? string.Empty));
        }
    }
}
