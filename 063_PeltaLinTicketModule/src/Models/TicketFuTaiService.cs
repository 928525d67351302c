/*
 * Checks whether a ticket's table group can be FuTai'd and, if allowed, raises a HostClientEvent
 * asking the host to do it, turning the outcome into a bool plus a localized message. Execute
 * repeats the CanFuTai checks before raising the event.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Linq;

namespace PeltaLin.TicketModule.Models
{
    internal class TicketFuTaiService
    {
        public bool CanFuTai(Ticket ticket, out string message)
        {
            message = string.Empty;
            if (ticket == null)
            {
                message = LocalizeExtensions.Localize("请选择单据！");
                return false;
            }

            // A group uid of zero or less means the ticket has no table group to act on.
            if (ticket.TicketGroupUid <= 0)
            {
                message = LocalizeExtensions.Localize("该单据没有桌台分组信息，不能复台！");
                return false;
            }

            var tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>(false);
            var tableStatuses = tableStatusRepository.GetTableStatusByGroupUid(ticket.TicketGroupUid);
            // Any non-null, non-deleted table status in the group blocks the request.
            if (tableStatuses != null && tableStatuses.Any(o => o != null && !o.Del))
            {
                message = LocalizeExtensions.Localize("该桌台已开台，不能重复复台！");
                return false;
            }

            return true;
        }

        public bool Execute(Ticket ticket, out string message)
        {
            if (!CanFuTai(ticket, out message))
            {
                return false;
            }

            var args = new HostClientEventArgs
            {
                AtionType = HostClientEventAtionType.手动复台锁台,
                GroupUid = ticket.TicketGroupUid
            };
            new HostClientEvent().RaiseEvent(args);
            // The args are read right after RaiseEvent returns; IsHandled false is reported as a
            // host connection problem.
            if (!args.IsHandled)
            {
                message = LocalizeExtensions.Localize("主分机服务异常，请检查主分机连接！");
                return false;
            }

            if (!args.Result)
            {
                // Prefers the handler's message and falls back to a generic localized failure text
                // when it is empty.
                message = args.Message;
                if (string.IsNullOrEmpty(message))
                {
                    message = LocalizeExtensions.Localize("复台失败！");
                }
                return false;
            }

            // On success the handler's message is passed through as is and may be empty.
            message = args.Message;
            return true;
        }
    }
}
