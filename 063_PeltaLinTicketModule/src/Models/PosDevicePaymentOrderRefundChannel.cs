/*
 * Handles a whole-order refund for payments taken on a union device by passing them to
 * PosDeviceRefundService. Each stage is logged with the ticket Sn and UId. ExecuteCore selects the
 * device payments and sets aside code-3 payments that lack a local device record. It stops if any
 * other payment lacks one, then builds refund infos and calls the service. When the refund
 * succeeds, it appends the distinct refund remarks to the context. The helpers at the end produce
 * log text that tolerates null values.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using System;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.TicketModule.Models
{
    class PosDevicePaymentOrderRefundChannel : TicketOrderRefundChannelBase
    {
        /// <summary>
        /// Each channel instance creates its own service. TicketOrderRefundService builds a new
        /// channel list on every StartRefund call.
        /// </summary>
        private PosDeviceRefundService _posDeviceRefundService = new PosDeviceRefundService();

        protected override bool CanExecuteCore(TicketOrderRefundContext context)
        {
            // NeedClentRefundPayments is enumerated without a null check, here and in ExecuteCore,
            // so it must be non-null.
            return context.NeedClentRefundPayments.Any(o => o.IsPayByUnionDevice());
        }

        protected override bool ExecuteCore(TicketOrderRefundContext context, out string message)
        {
            message = string.Empty;

            var sourceTicket = context.Request.TicketSource;
            // This list is materialized only for the first log line. Selection is done again from
            // the context below.
            var allClientRefundPayments = context.NeedClentRefundPayments.ToList();

            LoggerFactory.GetLogger().InfoFormat(
                "[TicketModule][整单退设备退款] 开始筛选本地设备退款付款，ticketSn={0}, ticketUid={1}, payments={2}",
                GetTicketSn(sourceTicket),
                GetTicketUid(sourceTicket),
                BuildPaymentSummary(allClientRefundPayments)
                );

            var pPayment = context.NeedClentRefundPayments.Where(o => o.IsPayByUnionDevice()).ToList();

            LoggerFactory.GetLogger().InfoFormat(
                "[TicketModule][整单退设备退款] 本地设备退款付款筛选完成，ticketSn={0}, ticketUid={1}, devicePayments={2}",
                GetTicketSn(sourceTicket),
                GetTicketUid(sourceTicket),
                BuildPaymentSummary(pPayment)
                );

            if (!pPayment.Any())
            {
                LoggerFactory.GetLogger().WarnFormat(
                    "[TicketModule][整单退设备退款] 已进入设备退款通道但筛选不到本地设备付款，ticketSn={0}, ticketUid={1}",
                    GetTicketSn(sourceTicket),
                    GetTicketUid(sourceTicket)
                    );

                // An empty selection counts as success, so the refund loop moves on to the next
                // channel instead of stopping.
                return true;
            }

            if (pPayment.Any(o=>o.PayDeviceResult==null))
            {
                LoggerFactory.GetLogger().WarnFormat(
                    "[TicketModule][整单退设备退款] 存在缺失本地支付记录的设备付款，ticketSn={0}, ticketUid={1}, missingPayments={2}",
                    GetTicketSn(sourceTicket),
                    GetTicketUid(sourceTicket),
                    BuildPaymentSummary(pPayment.Where(o=>o.PayDeviceResult==null))
                    );

                //针对无支付信息，且付款方式为银联3的付款方式，不进行退款
                var tmpPayments = pPayment.Where(o => (o.PayDeviceResult == null) && (o.PayMethodCode == 3)).ToList();
                // Example: A has code 3 and no record, B has code 5 and no record, C has code 5
                // and a record. A is dropped, B remains, so the refund aborts. Had B been absent,
                // A would be skipped and C refunded.
                pPayment = pPayment.Where(o => !tmpPayments.Contains(o)).ToList();
                if (pPayment.Any(o => o.PayDeviceResult == null))
                {
                    message = "未找到pos设备的支付记录，暂不支持退款！".Localize();
                    LoggerFactory.GetLogger().WarnFormat(
                        "[TicketModule][整单退设备退款] 因缺失本地支付记录中止退款，ticketSn={0}, ticketUid={1}, message={2}, remainingPayments={3}",
                        GetTicketSn(sourceTicket),
                        GetTicketUid(sourceTicket),
                        message,
                        BuildPaymentSummary(pPayment)
                        );
                    // Returning false makes StartRefund stop and pass this message back to the
                    // caller.
                    return false;
                }
                else
                {
                    LoggerFactory.GetLogger().InfoFormat(
                        "[TicketModule][整单退设备退款] 缺失本地支付记录的银联3付款已跳过本地设备退款，ticketSn={0}, ticketUid={1}, skippedPayments={2}",
                        GetTicketSn(sourceTicket),
                        GetTicketUid(sourceTicket),
                        BuildPaymentSummary(tmpPayments)
                        );
                    // Reached only when every payment without a record was union 3; payments that
                    // did have records continue to the device refund below.
                    if (!pPayment.Any())
                    {
                        return true;
                    }
                }
            }

            // A null PayMethodCode becomes 0. Each info asks for a refund of the payment's full
            // Amount.
            var paymentRefundInfos = pPayment.Select(o =>
                new PosDeviceRefundService.PosDeviceRefundInfo(
                    o.PayMethodCode ?? 0,
                    o.PayDeviceResult,
                    POSExternalDeviceServiceFramework.PayDevices.TransactionType.Refund,
                    o.Amount,
                    o.PayMethod)
                ).ToList();

            // The service returns a nullable result. True or false is passed straight back. Null
            // falls through to the generic failure below.
            var refundResult = _posDeviceRefundService.Refund(sourceTicket, paymentRefundInfos, out message);

            LoggerFactory.GetLogger().InfoFormat(
                "[TicketModule][整单退设备退款] 本地设备退款执行完成，ticketSn={0}, ticketUid={1}, result={2}, message={3}, refundPayments={4}",
                GetTicketSn(sourceTicket),
                GetTicketUid(sourceTicket),
                refundResult.HasValue ? refundResult.Value.ToString() : "null",
                message ?? string.Empty,
                BuildPaymentSummary(pPayment)
                );

            if (refundResult.HasValue)
            {
                if (refundResult.Value)
                {
                    // Remarks are appended only after a successful device refund.
                    AppendPaymentRemark(context, paymentRefundInfos);
                }

                return refundResult.Value;
            }

            // A null result with no message from the service gets the default message, so the
            // caller always sees a reason for the failure.
            if (string.IsNullOrWhiteSpace(message))
            {
                message = "未知的付款方式，暂不支持退款！".Localize();
            }

            return false;
        }

        private static void AppendPaymentRemark(
            TicketOrderRefundContext context,
            IEnumerable<PosDeviceRefundService.PosDeviceRefundInfo> refundInfos)
        {
            if (context == null || refundInfos == null)
            {
                return;
            }

            // Blank remarks are dropped and duplicates collapsed, then the rest are joined with a
            // full-width semicolon. Example: "X", "X", "" gives "X". If every remark is blank, an
            // empty string is passed on.
            var paymentRemark = string.Join(
                "；",
                refundInfos
                    .Select(o => o.TicketRemark)
                    .Where(o => !string.IsNullOrWhiteSpace(o))
                    .Distinct()
                    .ToArray());

            context.AppendPaymentRemark(paymentRemark);
        }

        /// <summary>
        /// Builds one log fragment per payment, recording whether it has a local device record. A
        /// null sequence yields an empty string.
        /// </summary>
        private static string BuildPaymentSummary(IEnumerable<TicketPayment> payments)
        {
            if (payments == null)
            {
                return string.Empty;
            }

            return string.Join(
                "; ",
                payments.Select(o => string.Format(
                    "{0}({1}), amount={2}, hasLocalPayHistory={3}, ticketPaymentUid={4}",
                    o.PayMethod ?? string.Empty,
                    o.PayMethodCode.HasValue ? o.PayMethodCode.Value.ToString() : string.Empty,
                    o.Amount,
                    o.PayDeviceResult != null,
                    o.UId.ToString()
                )).ToArray());
        }

        /// <summary>
        /// A null ticket or a null Sn both log as an empty string.
        /// </summary>
        private static string GetTicketSn(Ticket ticket)
        {
            return ticket == null ? string.Empty : (ticket.Sn ?? string.Empty);
        }

        private static string GetTicketUid(Ticket ticket)
        {
            return ticket == null ? string.Empty : ticket.UId.ToString();
        }
    }
}
