/*
 * Checks the source ticket's state before a refund, in a fixed order: reversal, refund flag,
 * deposit, appointment, web-order source, and then earlier refunds. The first check that fails
 * sets the message and returns false, so later rules are not evaluated. The repository is resolved
 * from ObjectsContainer when the instance is created and is also used by HasBeenRefund.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PosCheckout;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using System.Windows.Ink;
using PeltaLin.Domain.Services.Implementations;

namespace PeltaLin.TicketModule.Models
{
    public class TicketTypeRefundCondition : TicketRefundConditionBase
    {
        private ITicketRepository _ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();

        /// <summary>
        /// 1.反结账的ticket型不能退货 2. 退货单型不能退 3. 如果退货源单已反结账退货 4.如果当前已退货且整单退，则不可再退 。已经整单退的一定已经退货，已退货的不一定是整单退
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        protected override bool CheckCore(TicketRefundServiceRequestModel request, out string message)
        {
            message = string.Empty;
            var ticket = request.TicketSource;
            var refundMode = request.Mode;

            if (ticket.Reversed == 1)
            {
                message = "反结账单据无法再退货！".Localize();
                return false;
            }
            // Refund values 1 and 3 are rejected; any other value moves on to the next checks.
            if (ticket.Refund == 1 || ticket.Refund == 3)
            {
                message = "退货单据无法再退货！".Localize();
                return false;
            }

            // Asks for the deposited uids of only this ticket; a null result is treated as an
            // empty list, so the ticket counts as not deposited.
            if ((_ticketRepository.GetDepositedTicketUids(new List<long>() { ticket.UId }) ?? new List<long>()).Contains(ticket.UId))
            {
                message = "寄存单据不允许退货，请先取件再操作！".Localize();
                return false;
            }

            // A ticket with a nonzero AppointmentUid can still be refunded in modes other than
            // PartialRefund.
            if (ticket.AppointmentUid != 0 && refundMode == TicketRefundServiceMode.PartialRefund)
            {
                message = "预订单不支持部分退货！".Localize();
                return false;
            }

            // The web-order rules apply only when both the order number and the order source are
            // non-empty.
            if (!string.IsNullOrEmpty(request.TicketSource.WebOrderNO) && !string.IsNullOrEmpty(request.TicketSource.orderSource))
            {
                // The comparison is case-insensitive through ToUpper. Any mode other than
                // WholeTicketRefund is rejected for this source.
                if (request.Mode != TicketRefundServiceMode.WholeTicketRefund && request.TicketSource.orderSource.ToUpper() == "ZIYING_YUSHOU")
                {
                    message = "预售网单只支持整单退。".Localize();
                    return false;
                }

                if (request.TicketSource.orderSource.ToUpper() == "ZIYING_PLATFORM")
                {
                    // When the config value equals "0", only tickets with a payment whose
                    // PayMethodCode is 96 are refused; any other config value refuses every ticket
                    // from this source.
                    var fold = ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.KEY_AllowBusinessDistrictPlatformTicketRefund, "0");
                    if (fold)
                    {
                        if (request.TicketSourcePayments.Any(o => o.PayMethodCode == 96))
                        {
                            message = "该商圈平台订单不允许退货！".Localize();
                            return false;
                        }
                    }
                    else
                    {
                        message = "该商圈平台订单不允许退货！".Localize();
                        return false;
                    }
                }
            }

            var isWholeTicketRefund = false;
            if (HasBeenRefund(ticket.UId, out isWholeTicketRefund))
            {
                // After an earlier refund, a partial refund is still allowed unless that refund
                // was a whole-ticket one, and a whole-ticket refund is always refused. Other modes
                // pass.
                if (request.Mode == TicketRefundServiceMode.PartialRefund)
                {
                    if (isWholeTicketRefund)
                    {
                        message = "整单退的单据无法再退货！".Localize();
                        return false;
                    }
                }
                else if (request.Mode == TicketRefundServiceMode.WholeTicketRefund)
                {
                    message = "退货单据无法整单退！".Localize();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the sell ticket has any return tickets. isWholeTicketRefund is looked
        /// up only when there is exactly one; with two or more it stays false. For example, two
        /// return tickets with a partial refund request pass the check in CheckCore.
        /// </summary>
        private bool HasBeenRefund(long sellTicketUid, out bool isWholeTicketRefund)
        {
            isWholeTicketRefund = false;
            var returnTicketUids = _ticketRepository.GetReturnTicketUidsBySellTicketUid(sellTicketUid);
            if (returnTicketUids == null || !returnTicketUids.Any())
            {
                return false;
            }

            if (returnTicketUids.Count() > 1)
            {
                return true;
            }

            var returnTicketUid = returnTicketUids.First();
            var returnTicket = _ticketRepository.GetByTicketUid(returnTicketUid);
            // A return ticket that cannot be loaded counts as not whole-ticket.
            isWholeTicketRefund = returnTicket?.isWholeTicketRefund == 1;

            return true;
        }
    }
}
