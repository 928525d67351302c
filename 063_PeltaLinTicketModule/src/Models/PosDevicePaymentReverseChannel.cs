/*
 * Refunds, through store payment devices, the client-side payments of a ticket under reversal that
 * are paid by union device. CanExecuteCore picks this channel when any such payment exists.
 * ExecuteCore filters those payments, handles ones lacking a local device record, builds
 * cancel-type refund infos and passes them to a refund service instance held by the channel. It
 * logs each stage with the ticket number and uid. After a successful refund, the distinct remarks
 * of the refund infos are appended to the context's payment remark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 门店设备退款通道
    /// </summary>
    internal class PosDevicePaymentReverseChannel : TicketReverseChannelBase
    {
        private PosDeviceRefundService _posDeviceRefundService = new PosDeviceRefundService();


        /// <summary>
        /// The same union-device filter is applied again in ExecuteCore, so the two methods agree
        /// on which payments count.
        /// </summary>
        protected override bool CanExecuteCore(TicketReverseContext context)
        {
            return context.NeedClentRefundPayments.Any(o => o.IsPayByUnionDevice());
        }

        protected override bool ExecuteCore(TicketReverseContext context, out string message)
        {
            message = string.Empty;
            var sourceTicket = context.Request.TicketSource;
            var needClentRefundPayments = context.NeedClentRefundPayments.ToList();
            LoggerFactory.GetLogger().InfoFormat(
                "[TicketModule][反结账设备退款] 开始筛选本地设备退款付款，ticketSn={0}, ticketUid={1}, payments={2}",
                GetTicketSn(sourceTicket),
                GetTicketUid(sourceTicket),
                BuildPaymentSummary(needClentRefundPayments));

            var refundPayments = context.NeedClentRefundPayments.Where(o => o.IsPayByUnionDevice()).ToList();
            LoggerFactory.GetLogger().InfoFormat(
                "[TicketModule][反结账设备退款] 本地设备退款付款筛选完成，ticketSn={0}, ticketUid={1}, devicePayments={2}",
                GetTicketSn(sourceTicket),
                GetTicketUid(sourceTicket),
                BuildPaymentSummary(refundPayments));

            // Entering the channel with nothing to refund is logged as a warning but counts as
            // success, so the reversal continues.
            if (!refundPayments.Any())
            {
                LoggerFactory.GetLogger().WarnFormat(
                    "[TicketModule][反结账设备退款] 已进入设备退款通道但筛选不到本地设备付款，ticketSn={0}, ticketUid={1}",
                    GetTicketSn(sourceTicket),
                    GetTicketUid(sourceTicket));
                return true;
            }

            if (refundPayments.Any(o => o.PayDeviceResult == null))
            {
                LoggerFactory.GetLogger().WarnFormat(
                    "[TicketModule][反结账设备退款] 存在缺失本地支付记录的设备付款，ticketSn={0}, ticketUid={1}, missingPayments={2}",
                    GetTicketSn(sourceTicket),
                    GetTicketUid(sourceTicket),
                    BuildPaymentSummary(refundPayments.Where(o => o.PayDeviceResult == null)));

                //未找到支付记录但是支付方式是银联三（门店mos无支付记录的时候走这个）
                var tmpPayments = refundPayments.Where(o => o.PayDeviceResult == null && o.PayMethodCode.HasValue && o.PayMethodCode == 3).ToList();
                // Code 3 payments without a record are removed; any other payment still lacking a
                // record stops the whole refund. Example: codes 3 and 5 both without a record, so
                // 3 is dropped, 5 remains, and false is returned with the message.
                refundPayments = refundPayments.Where(o => !tmpPayments.Contains(o)).ToList();
                if (refundPayments.Any(o => o.PayDeviceResult == null))
                {
                    message = "未找到pos设备的支付记录，暂不支持退款！".Localize();
                    LoggerFactory.GetLogger().WarnFormat(
                        "[TicketModule][反结账设备退款] 因缺失本地支付记录中止退款，ticketSn={0}, ticketUid={1}, message={2}, remainingPayments={3}",
                        GetTicketSn(sourceTicket),
                        GetTicketUid(sourceTicket),
                        message,
                        BuildPaymentSummary(refundPayments));
                    return false;
                }

                LoggerFactory.GetLogger().InfoFormat(
                    "[TicketModule][反结账设备退款] 缺失本地支付记录的银联3付款已跳过本地设备退款，ticketSn={0}, ticketUid={1}, skippedPayments={2}",
                    GetTicketSn(sourceTicket),
                    GetTicketUid(sourceTicket),
                    BuildPaymentSummary(tmpPayments));
                // Only code 3 payments lacked a record, so they are skipped and the other device
                // payments are refunded below.
                if (!refundPayments.Any())
                {
                    return true;
                }
            }

            // A null PayMethodCode becomes 0; each info carries the device record, amount and pay
            // method with TransactionType.Cancel.
            List<PosDeviceRefundService.PosDeviceRefundInfo> posDevicePayments = refundPayments.Select(o => new PosDeviceRefundService.PosDeviceRefundInfo((int)(o.PayMethodCode ?? 0), o.PayDeviceResult, TransactionType.Cancel, o.Amount, o.PayMethod)).ToList();
            // The result is a nullable bool, and the service overwrites message.
            var result = this._posDeviceRefundService.Refund(sourceTicket, posDevicePayments, out message);
            LoggerFactory.GetLogger().InfoFormat(
                "[TicketModule][反结账设备退款] 本地设备退款执行完成，ticketSn={0}, ticketUid={1}, result={2}, message={3}, refundPayments={4}",
                GetTicketSn(sourceTicket),
                GetTicketUid(sourceTicket),
                result.HasValue ? result.Value.ToString() : "null",
                message ?? string.Empty,
                BuildPaymentSummary(refundPayments));
            // A non-null result is returned as-is, but remarks are appended only when it is true.
            if (result != null)
            {
                if(result.Value)
                {
                    AppendPaymentRemark(context, posDevicePayments);
                }
                return result.Value;
            }

            // A null result with an empty message gets a generic unsupported-method message, so a
            // false from this path carries a reason.
            if (string.IsNullOrWhiteSpace(message))
            {
                message = "未知的付款方式，暂不支持退款！".Localize();
            }

            return false;
        }

        /// <summary>
        /// Joins the non-blank, distinct TicketRemark values with a full-width semicolon and hands
        /// the result to the context, which ignores a blank string.
        /// </summary>
        private static void AppendPaymentRemark(TicketReverseContext context, IEnumerable<PosDeviceRefundService.PosDeviceRefundInfo> refundInfos)
        {
            if (context == null || refundInfos == null)
            {
                return;
            }

            var paymentRemark = string.Join("；", refundInfos
                .Select(o => o.TicketRemark)
                .Where(o => !string.IsNullOrWhiteSpace(o))
                .Distinct()
                .ToArray());
            context.AppendPaymentRemark(paymentRemark);
        }

        /// <summary>
        /// Formats one log entry per payment with method, code, amount, whether a device record
        /// exists, and uid, joined by "; ".
        /// </summary>
        private static string BuildPaymentSummary(IEnumerable<TicketPayment> payments)
        {
            if (payments == null)
            {
                return string.Empty;
            }

            return string.Join("; ", payments.Select(o => string.Format(
                "{0}({1}), amount={2}, hasLocalPayHistory={3}, ticketPaymentUid={4}",
                o.PayMethod ?? string.Empty,
                o.PayMethodCode.HasValue ? o.PayMethodCode.Value.ToString() : string.Empty,
                o.Amount,
                o.PayDeviceResult != null,
                o.UId)).ToArray());
        }

        /// <summary>
        /// These null-tolerant helpers keep logging from throwing when the ticket or its number is
        /// missing.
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
