/*
 * Reverses the checkout of a completed ticket. CanExecute runs local prechecks and uploads the
 * source ticket if it is complete but unsent. It then asks the ticket service whether the ticket
 * can be refunded and caches that answer in _ticketRefundInfo. Execute reuses the cached answer,
 * or runs CanExecute itself, and works on clones of the ticket, items and payments. It refunds
 * through local devices any payments the reverse context marks for the client, then calls the
 * server Reverse. Only after the server succeeds does it clear the pending-send flag, write a
 * reverse log, save the ticket and raise TicketHasBeenReversedEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    internal class ReverseTicketProcess : TicketProcess
    {
        #region 私有字段

        /// <summary>
        /// Set true only when CanExecute passes every check; Execute clears it before doing any
        /// work, so a second Execute call runs all checks again.
        /// </summary>
        private bool _canExecute;

        private readonly TicketReverseService _ticketReverseService = new TicketReverseService();

        private readonly ITicketRepository _ticketRepository;

        /// <summary>
        /// Filled by ReverseValidateTicketV2 inside CanExecute and read by Execute to build the
        /// reverse context; it carries the refundable flag and the list of refund payments.
        /// </summary>
        private ValidateTicketResponseModel _ticketRefundInfo;

        #endregion

        #region 构造方法

        public ReverseTicketProcess(Ticket ticketSource, IEnumerable<TicketItem> ticketItemsSource, IEnumerable<TicketPayment> ticketPaymentsSource)
            : base(ticketSource, ticketItemsSource, ticketPaymentsSource)
        {
            // Resolved from the object container at construction and used only after a successful
            // server reverse, to log the reverse and save the updated ticket.
            _ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
        }

        #endregion

        #region 属性

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 是否需要打印厨显信单
        /// </summary>
        public bool? NeedKitchenPrint { get; set; }

        /// <summary>
        /// 0：退货逻辑 1：直接复用
        /// </summary>
        public int? Mode { get; set; }

        #endregion

        #region 实现抽象成员

        /// <summary>
        /// Checks run in order and stop at the first failure. Each failing step keeps the message
        /// the service gave, or falls back to a localized default. The upload step runs before
        /// server validation, so a completed ticket that was never sent gets submitted even if a
        /// later check rejects the reverse.
        /// </summary>
        public override bool CanExecute(out string message)
        {
            message = string.Empty;

            // Reset first so a failed check never leaves a pass from an earlier call in place.
            _canExecute = false;

            var request = new TicketReverseServiceRequestModel
            {
                TicketSource = TicketSource,
                TicketItemsSource = TicketItemsSource,
                TicketPaymentsSource = TicketPaymentsSource,
            };

            if (!_ticketReverseService.PrecheckReverse(request, out message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "当前单据不支持反结账！".Localize();
                }
                return false;
            }

            if (!ReTicketAddIfNecessary(TicketSource, out message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "反结账失败：单据上传失败！".Localize();
                }
                return false;
            }

            if (!InstanceFactory.Current.GetInstance<ITicketServices>().ReverseValidateTicketV2(TicketSource.UId, ref _ticketRefundInfo, ref message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "当前单据不支持反结账！".Localize();
                }
                return false;
            }

            // A null result, and a refundable flag that is false or null, both reject the ticket.
            if (_ticketRefundInfo?.refundable != true)
            {
                message = "当前单据不支持反结账！".Localize();
                return false;
            }

            // Even a refundable ticket is rejected unless the service lists at least one refund
            // payment.
            if (_ticketRefundInfo == null || _ticketRefundInfo.refundInfos?.refundPayments?.Any() != true)
            {
                message = "当前单据未包含可退款的支付方式！".Localize();
                return false;
            }

            _canExecute = true;
            return true;
        }

        public override bool Execute(out string message)
        {
            message = string.Empty;

            // If CanExecute already passed, the checks are not repeated; otherwise they run here
            // and their failure message is returned.
            if (!_canExecute && !CanExecute(out message))
            {
                return false;
            }

            // Consumed here so one successful CanExecute serves a single Execute call.
            _canExecute = false;

            if (_ticketRefundInfo == null)
            {
                return false;
            }

            // Changes are made on clones, so the source objects are not modified if the local
            // refund or the server call fails; null clones are dropped from the lists.
            var ticket = CloneTicket(TicketSource);
            var ticketItems = TicketItemsSource.Select(o => CloneTicketItem(o)).Where(o => o != null).ToList();
            var ticketPayments = TicketPaymentsSource.Select(o => CloneTicketPayment(o)).Where(o => o != null).ToList();

            var request = new TicketReverseServiceRequestModel
            {
                TicketSource = ticket,
                TicketItemsSource = ticketItems,
                TicketPaymentsSource = ticketPayments,
            };

            // The clone is marked reversed and pending send before the server call;
            // ReveredSentState goes back to 0 only after Reverse succeeds.
            ticket.ReveredSentState = 1;
            ticket.ReversedDate = DateTime.Now;
            // 设置反结账状态
            ticket.Reversed = 1;

            WriteInfoLog("开始！");

            var context = new TicketReverseContext(request, _ticketRefundInfo);
            // Payments that the context says the client must refund are sent to local devices
            // before the server reverse. A device failure stops the whole reverse before the
            // server is called.
            if (context.NeedClentRefundPayments != null && context.NeedClentRefundPayments.Any())
            {
                WriteInfoLog("由客户端退款：" + string.Join(" ", context.NeedClentRefundPayments.Select(o => o.ToString()).ToList()));
                if (!_ticketReverseService.LocalRefund(context, out message))
                {
                    if (string.IsNullOrEmpty(message))
                    {
                        message = "本地设备退款失败！".Localize();
                    }
                    WriteInfoLog("客户端退款失败：" + message);
                    return false;
                }
            }

            // Payment remarks from the context are joined onto both the ticket's own remark and
            // the operator Remark sent to the server. For example, an empty remark and a payment
            // remark "X" give "X".
            ticket.Remark = MergeRemark(ticket.Remark, context.PaymentRemark);
            var reverseRemark = MergeRemark(Remark, context.PaymentRemark);

            if (!InstanceFactory.Current.GetInstance<ITicketServices>().Reverse(ticket, Cashier.Current.UId, reverseRemark, ref message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "反结账失败！".Localize();
                }
                WriteInfoLog("失败！" + message);
                return false;
            }

            ticket.ReveredSentState = 0;

            // The log entry keeps the operator Remark without payment remarks. Logging and saving
            // happen only on server success.
            _ticketRepository.AddReverseLog(new ReverseLog(ticket.UId, Cashier.Current.UId, DateTime.Now, Remark));
            _ticketRepository.UpdateTicket(ticket);

            WriteInfoLog("成功！");

            // Subscribers get the cloned, modified ticket and lists taken from the request. Mode 1
            // is passed as reuse mode; any other value, including null, gives false.
            TicketHasBeenReversedEvent.Current.RaiseEvent(new TicketHasBeenReversedEventArgs
            {
                ReuseMode = Mode == 1,
                NeedKitchenPrint = NeedKitchenPrint,
                Ticket = context.Request?.TicketSource,
                TicketItems = context.Request?.TicketItemsSource?.ToList() ?? new List<TicketItem>(),
                TicketPayment = context.Request?.TicketPaymentsSource?.ToList() ?? new List<TicketPayment>()
            });

            return true;
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// Empty messages are not logged; each entry is tagged with the source ticket's Sn.
        /// </summary>
        protected void WriteInfoLog(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            Logger.Info(LogBuilder.Create(TicketSource?.Sn)
                .AddDescriptionTag("反结账")
                .AddMessage(message ?? string.Empty));
        }

        /// <summary>
        /// Joins two remarks with a full-width semicolon and skips whichever is blank: ("a", "b")
        /// gives "a；b", ("", "b") gives "b", and (" ", null) gives an empty string.
        /// </summary>
        private static string MergeRemark(string remark, string paymentRemark)
        {
            if (string.IsNullOrWhiteSpace(remark))
            {
                return paymentRemark ?? string.Empty;
            }

            if (string.IsNullOrWhiteSpace(paymentRemark))
            {
                return remark;
            }

            return string.Format("{0}；{1}", remark, paymentRemark);
        }

        #endregion

    }
}
