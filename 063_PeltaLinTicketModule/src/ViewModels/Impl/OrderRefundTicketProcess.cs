/*
 * Drives a whole-ticket refund of an order in two steps that share state. CanExecute runs the
 * local precheck, uploads the source ticket if needed and asks the ticket services to validate the
 * refund, keeping the response in _ticketRefundInfo. Execute uses that result, or calls CanExecute
 * itself, then refunds client-side payments and calls RefundAll. It then uploads the return ticket
 * under a newly generated order sn, confirms it is stored locally and raises
 * TicketHasBeenRefundedEvent. Any failure ends the flow with false and a message.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.Models;

namespace PeltaLin.TicketModule.ViewModels.Impl
{
    /// <summary>
    /// 订单整单退
    /// </summary>
    internal class OrderRefundTicketProcess : RefundTicketProcess
    {
        /// <summary>
        /// True only after a successful CanExecute and cleared when Execute starts, so each
        /// validation covers a single Execute.
        /// </summary>
        private bool _canExecute;
        /// <summary>
        /// Filled through the ref argument of RefundValidateTicketV2 and later passed into the
        /// refund context.
        /// </summary>
        private ValidateTicketResponseModel _ticketRefundInfo;
        private TicketOrderRefundService _ticketRefundService = new TicketOrderRefundService();
        private IProductRepository _productRepository = ObjectsContainer.GetObject<IProductRepository>();

        public string Remark { get; set; }


        public OrderRefundTicketProcess(Ticket ticketSource, IEnumerable<TicketItem> ticketItemsSource, IEnumerable<TicketPayment> ticketPaymentsSource)
            : base(ticketSource, ticketItemsSource, ticketPaymentsSource)
        {
        }

        public override bool CanExecute(out string message)
        {
            message = string.Empty;
            // Reset first so that any early return leaves the process marked as not validated.
            _canExecute = false;
            var request = new TicketRefundServiceRequestModel()
            {
                Mode = TicketRefundServiceMode.WholeTicketRefund,
                TicketSource = TicketSource,
                TicketItemsSource = TicketItemsSource,
                TicketPaymentsSource = TicketPaymentsSource
            };

            //check 单据退货条件
            if (!_ticketRefundService.PrecheckRefund(request, out message))
            {
                // Each failure falls back to a generic localized message when the called service
                // left the message empty.
                if (string.IsNullOrEmpty(message))
                {
                    message = "当前单据不支持整单退！".Localize();
                }
                return false;
            }

            //如果TicketSource服务端不存在，先调用AddTicket上传！
            if (!ReTicketAddIfNecessary(TicketSource, out message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "整单退失败：单据上传失败！".Localize();
                }
                return false;
            }

            // The validation response is written straight into the field through the ref argument,
            // so Execute can use it later.
            if (!InstanceFactory.Current.GetInstance<ITicketServices>().RefundValidateTicketV2(TicketSource.UId, ref _ticketRefundInfo, ref message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "当前单据不支持整单退！".Localize();
                }
                return false;
            }

            // A null response, or a refundable value that is null or false, is rejected in the
            // same way.
            if (_ticketRefundInfo?.refundable != true)
            {
                message = "当前单据不支持整单退！".Localize();
                return false;
            }

            _canExecute = true;
            return true;
        }
        public override bool Execute(out string message)
        {
            message = "";
            // Short-circuit: CanExecute runs only when no earlier successful validation is
            // pending.
            if (!_canExecute && !CanExecute(out message))
            {
                return false;
            }

            // Cleared right away, so a later Execute must validate again even if this one fails.
            _canExecute = false;

            if (_ticketRefundInfo == null)
            {
                return false;
            }

            var ticket = TicketSource;
            // The context cannot be null here, because CreateTicketRefundContext returns null only
            // when _ticketRefundInfo is null, which is excluded above.
            var refundContext = CreateTicketRefundContext();
            var refundTicket = refundContext.Request;

            // The client-side refund runs only when the context lists payments to refund on this
            // device, and it must succeed before RefundAll is called.
            if (refundContext.NeedClentRefundPayments != null && refundContext.NeedClentRefundPayments.Any())
            {
                WriteInfoLog($"由客户端退款：{string.Join(" ", refundContext.NeedClentRefundPayments.Select(o => o.ToString()).ToList())}");

                if (!_ticketRefundService.StartRefund(refundContext, out message))
                {
                    if (string.IsNullOrEmpty(message))
                    {
                        message = "本地设备退款失败！".Localize();
                    }

                    WriteInfoLog($"客户端退款失败：{message}");
                    return false;
                }
            }

            // The sn is generated before RefundAll so the same value is sent as newTicketSn, used
            // to pull the return ticket, and used to look it up locally.
            var storeOrderSn = TicketSNBuilder.GetStoreOrderSn();

            //退款成功
            var returnTicketUid = 0L;
            var addTicketOnly = false;
            var success = InstanceFactory.Current.GetInstance<ITicketServices>().RefundAll(new TicketRefundAllRequestModel
            {
                ticketUid = ticket.UId.ToString(),
                cashierUid = Cashier.Current.UId,
                refundComment = MergeRemark(Remark, refundContext.PaymentRemark),
                newTicketSn = storeOrderSn
            }, ref returnTicketUid, ref addTicketOnly, ref message);

            if (!success)
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "整单退失败！".Localize();
                }
                WriteInfoLog($"失败！{message}");

                // When RefundAll fails but reports addTicketOnly, the flow continues to upload the
                // return ticket; otherwise it stops here.
                if (!addTicketOnly)
                {
                    return false;
                }
            }

            #region 退货单上传至前台

            //退货单不计入 缓存 ，退货单实时调用AddTicket 上传！
            var storeOrderRefundResult = PullTicket(refundContext.Request, storeOrderSn, out message);
            // Failure returns false with the message PullTicket produced.
            if (!storeOrderRefundResult)
            {
                WriteInfoLog($"AddTicket失败：{message}");
                return false;
            }
            else
            {
                // The upload counts as complete only when the return ticket can be found locally
                // by the generated sn; if it cannot, false is returned without a new message.
                var ticketRe =
                    ObjectsContainer.GetObject<ITicketRepository>().GetByTicketSn(storeOrderSn);
                if (ticketRe == null)
                {
                    return false;
                }
            }
            #endregion


            //退货单退款明细需要repository
            var ticketRefundInfo = new TicketService().GetTicketRefundInfoBySellTicket(TicketSource.UId, out message);

            // The event carries both the new return ticket and the source ticket from the context
            // request, together with the refund details queried for the source ticket.
            TicketHasBeenRefundedEvent.Current.RaiseEvent(new TicketHasBeenRefundedEventArgs()
            {
                IsBackgroundRefund = false,
                IsRefundOrder = true, //退款单

                Ticket = refundTicket.Ticket,
                TicketItems = refundTicket.TicketItems,
                TicketPayments = refundTicket.TicketPayments,

                TicketQueryRefundInfoResultModel = ticketRefundInfo,

                TicketSource = refundTicket.TicketSource, //退款源单
                TicketItemsSource = refundTicket.TicketItemsSource,
                TicketPaymentsSource = refundTicket.TicketPaymentsSource
            });


            WriteInfoLog("成功！");
            return true;
        }

        /// <summary>
        /// The request always uses whole-ticket mode and the source ticket's TotalAmount as the
        /// refund total; without a validation response there is no context.
        /// </summary>
        private TicketOrderRefundContext CreateTicketRefundContext()
        {
            if (_ticketRefundInfo == null)
            {
                return null;
            }
            return new TicketOrderRefundContext(new TicketRefundServiceRequestModel
            {
                Mode = TicketRefundServiceMode.WholeTicketRefund,
                TicketSource = TicketSource,
                TicketItemsSource = TicketItemsSource,
                TicketPaymentsSource = TicketPaymentsSource,
                RefundTotalAmount = TicketSource.TotalAmount
            }, _ticketRefundInfo);
        }

        /// <summary>
        /// Empty messages are dropped, and the log entry is keyed by the source ticket sn, which
        /// may be null.
        /// </summary>
        protected override void WriteInfoLog(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;

            Logger.Info(LogBuilder.Create(TicketSource?.Sn)
                .AddDescriptionTag("整单退")
                .AddMessage(message ?? string.Empty));
        }

        /// <summary>
        /// Joins the cashier remark and the payment remark with a full-width semicolon, skipping
        /// whichever is blank. For example, ("a", "b") gives "a；b", ("", "b") gives "b", ("a",
        /// null) gives "a", and (null, null) gives "".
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
    }
}
