/*
 * Holds the request model for querying a ticket's refund information by its UId, serialized as
 * ticketUid, and the shared precheck for refunds. PrecheckRefund first makes sure the request has
 * a source ticket, items and payments. It loads any missing part from the ticket repository and
 * writes it back into the request. It then runs a fixed list of refund conditions in order. The
 * first failing step's message is returned, and later conditions are not run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    [Serializable]
    internal class TicketQueryRefundInfoRequestModel : BaseApiModel
    {
        [JsonProperty("ticketUid")]
        public long TicketUid
        {
            get;
            set;
        }
    }

    internal abstract class TicketRefundService
    {
        #region 退款前置条件核查

        public bool PrecheckRefund(TicketRefundServiceRequestModel data, out string message)
        {

            message = "";

            if (!CheckTicketSource(data, out message))
            {
                return false;
            }

            // Null entries are skipped; any other condition that fails ends the check with its
            // message.
            foreach (ITicketRefundCondition condition in GetPrecheckConditions())
            {
                if (condition == null)
                {
                    continue;
                }

                if (!condition.Check(data, out message))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A new list is built on each call. Order matters, because checking stops at the first
        /// failing condition, so earlier entries decide which message the user sees.
        /// </summary>
        private IEnumerable<ITicketRefundCondition> GetPrecheckConditions()
        {
            return new List<ITicketRefundCondition>
                   {
                       new DQGiftCardRefundCondition(),
                       new FenmeRixCustomRefundCondition(),
                       new TicketItemRefundCondition(),
                       new PaymentMethodRefundCondition(),
                       new TicketTypeRefundCondition(),
                   };
        }

        #endregion

        /// <summary>
        /// A request with neither a ticket object nor a nonzero TicketSourceUid fails at once. A
        /// missing ticket is loaded by UId, and TicketSourceUid is then reset from the ticket so
        /// both fields agree. Items and payments are reloaded when null or empty. An empty result
        /// after loading is an error, so a ticket with no items or no payments cannot pass.
        /// </summary>
        private bool CheckTicketSource(TicketRefundServiceRequestModel data, out string message)
        {
            message = "";

            if (data == null || (data.TicketSource == null && data.TicketSourceUid == 0))
            {
                message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据数据不正常！");
                return false;
            }

            if (data.TicketSource == null)
            {
                var ticketRepository =
                    ObjectsContainer.GetObject<ITicketRepository>();
                data.TicketSource = ticketRepository.GetByTicketUid(data.TicketSourceUid);

                if (data.TicketSource == null)
                {
                    message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据数据不正常！");
                    return false;
                }
            }
            data.TicketSourceUid = data.TicketSource.UId;

            if (data.TicketSourceItems == null || !data.TicketSourceItems.Any())
            {
                var ticketRepository =
                    ObjectsContainer.GetObject<ITicketRepository>();
                data.TicketSourceItems = ticketRepository.GetTicketItemByTicketId(data.TicketSourceUid);

                if (data.TicketSourceItems == null || !data.TicketSourceItems.Any())
                {
                    message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据明细信息缺失！");
                    return false;
                }
            }

            if (data.TicketSourcePayments == null || !data.TicketSourcePayments.Any())
            {
                var ticketRepository =
                    ObjectsContainer.GetObject<ITicketRepository>();
                data.TicketSourcePayments = ticketRepository.GetTicketPaymentByTicketId(data.TicketSourceUid);

                if (data.TicketSourcePayments == null || !data.TicketSourcePayments.Any())
                {
                    message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据支付信息缺失！");
                    return false;
                }
            }

            return true;
        }
    }
}
