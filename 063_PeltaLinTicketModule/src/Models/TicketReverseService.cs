/*
 * Checks whether a ticket may be reversed and runs the local part of the refund. PrecheckReverse
 * fills in the source ticket, items and payments from the repository when the request lacks them.
 * It then applies gift card, ticket type, time limit and payment method conditions in that order,
 * stopping at the first failure. LocalRefund walks the refund channels and lets each one that
 * accepts the context perform its refund. ReverseTicketProcess calls PrecheckReverse from
 * CanExecute and LocalRefund from Execute.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    internal class TicketReverseService
    {
        #region 反结账前置条件核查

        public bool PrecheckReverse(TicketReverseServiceRequestModel data, out string message)
        {
            message = "";

            if (!CheckTicketSource(data, out message))
            {
                return false;
            }

            // Null conditions are skipped; the first failing condition's message is returned and
            // the rest are not checked.
            foreach (ITicketReverseCondition condition in GetPrecheckConditions())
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

        #endregion

        /// <summary>
        /// Unlike the refund precheck, items and payments are loaded only when null. An empty list
        /// passed in is kept and passes this step, while an empty result from the repository fails
        /// it.
        /// </summary>
        private bool CheckTicketSource(TicketReverseServiceRequestModel data, out string message)
        {
            message = "";

            // Fails when there is no request, or when it has neither a ticket object nor a nonzero
            // UId to load one by.
            if (data == null || (data.TicketSource == null && data.TicketSourceUid == 0))
            {
                message = "Key_Reverse_Ticket_Source_Error".Localize("Full", "源单据数据不正常！");
                return false;
            }

            if (data.TicketSource == null)
            {
                ITicketRepository ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
                data.TicketSource = ticketRepository.GetByTicketUid(data.TicketSourceUid);
                if (data.TicketSource == null)
                {
                    message = "Key_Reverse_Ticket_Source_Error".Localize("Full", "源单据数据不正常！");
                    return false;
                }
            }
            // Copied back so TicketSourceUid always matches the ticket object, including when the
            // caller passed only the object.
            data.TicketSourceUid = data.TicketSource.UId;

            if (data.TicketItemsSource == null)
            {
                ITicketRepository ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
                data.TicketItemsSource = ticketRepository.GetTicketItemByTicketId(data.TicketSourceUid);
                if (data.TicketItemsSource == null || !data.TicketItemsSource.Any())
                {
                    message = "Key_Reverse_Ticket_Source_Error".Localize("Full", "源单据明细信息缺失！");
                    return false;
                }
            }

            if (data.TicketPaymentsSource == null)
            {
                ITicketRepository ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
                data.TicketPaymentsSource = ticketRepository.GetTicketPaymentByTicketId(data.TicketSourceUid);
                if (data.TicketPaymentsSource == null || !data.TicketPaymentsSource.Any())
                {
                    message = "Key_Reverse_Ticket_Source_Error".Localize("Full", "源单据支付信息缺失！");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A new list is built on each call; the conditions run in this order and the first
        /// failure's message is the one returned.
        /// </summary>
        private IEnumerable<ITicketReverseCondition> GetPrecheckConditions()
        {
            return new List<ITicketReverseCondition>
                   {
                       new DQGiftCardReverseCondition(),
                       new TicketTypeReverseCondition(),
                       new TimeLimitReverseCondition(),
                       new PaymentMethodReverseCondition(),
                   };
        }

        #region 反结账“支付金额”回收

        /// <summary>
        /// Throws on a null context. Channels that decline through CanExecute are skipped. The
        /// first channel whose Execute fails stops the loop and its message is returned; channels
        /// that already ran are not undone. When no channel accepts the context, the result is
        /// true.
        /// </summary>
        public bool LocalRefund(TicketReverseContext context, out string message)
        {
            message = "";

            if (context == null)
            {
                throw new System.ArgumentNullException("context");
            }

            foreach (ITicketReverseChannel channel in GetRefundChannels())
            {
                if (!channel.CanExecute(context))
                {
                    continue;
                }

                if (!channel.Execute(context, out message))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only the POS device channel is registered, so every local reverse refund goes through
        /// it.
        /// </summary>
        private IEnumerable<ITicketReverseChannel> GetRefundChannels()
        {
            return new List<ITicketReverseChannel>
            {
                new PosDevicePaymentReverseChannel(),
            };
        }

        #endregion
    }
}
