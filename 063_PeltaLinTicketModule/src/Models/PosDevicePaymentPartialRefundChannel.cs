/*
 * Partial-refund channel for payments made through a union device that the server does not refund.
 * Planning walks those payments ordered by PayMethodType and claims from each up to the amount the
 * context still owes, so earlier payments are drained first. Execution takes the pending records
 * with a positive amount, sends them to PosDeviceRefundService in one call, and on success appends
 * their distinct ticket remarks to the context's payment remark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.TicketModule.Models
{
    internal class PosDevicePaymentPartialRefundChannel : TicketPartialRefundChannelBase
    {
        private const int CardPaymentCode = 3;

        /// <summary>
        /// One refund service instance per channel object, shared by every ExecuteCore call on it.
        /// </summary>
        private readonly PosDeviceRefundService _posDeviceRefundService = new PosDeviceRefundService();

        protected override bool CanExecuteCore(TicketPartialRefundContext context)
        {
            return (context.RefundablePayments ?? new List<RefundablePayment>()).Any(o => !o.RefundByServer && o.IsPayByUnionDevice());
        }

        protected override void GeneratePendingRefundPaymentCore(TicketPartialRefundContext context)
        {
            if (context.NeedRefundAmount <= 0)
            {
                return;
            }

            // Uses the same filter as CanExecuteCore, so the candidates here are the payments that
            // made the channel applicable.
            var refundList = (context.RefundablePayments ?? new List<RefundablePayment>()).Where(o => !o.RefundByServer && o.IsPayByUnionDevice()).OrderBy(o => o.PayMethodType).ToList();

            if (!refundList.Any())
            {
                return;
            }

            foreach (var refundablePayment in refundList)
            {
                // Each claim lowers NeedRefundAmount, so this stops the loop once earlier payments
                // have covered the whole amount.
                if (context.NeedRefundAmount <= 0)
                {
                    return;
                }

                #region 可退款金额 <= 需要退款的金额

                // Example: with 100 owed and payments of 60 and 80, the first is claimed whole
                // (60), the second only for the remaining 40, and the loop then ends.
                if (refundablePayment.RefundableAmount <= context.NeedRefundAmount)
                {
                    context.MakeAsPendingRefundPayment(refundablePayment, refundablePayment.RefundableAmount);
                }
                #endregion
                #region 可退款金额 > 需要退款的金额

                else
                {
                    context.MakeAsPendingRefundPayment(refundablePayment, context.NeedRefundAmount);
                }
                #endregion
            }
        }

        protected override bool ExecuteCore(TicketPartialRefundContext context, out string message)
        {
            message = string.Empty;

            var ticket = context.Request.TicketSource;

            //  存在需要退款的POS设备支付记录
            var tmpPayments = context.PendingRefundPayments.Where(o => o.IsPayByUnionDevice() && o.RefundAmount > 0).ToList();

            // Zero-amount pending records were filtered out, so a channel whose claims were all
            // zero reports success without calling the device service.
            if (!tmpPayments.Any())
            {
                return true;
            }

            //  尚未关联POS支付流水的记录：之前在内场退单之后尚未保留POS支付流水，导致退款时无法获取流水
            if (tmpPayments.Any(o => o.PayDeviceResult == null))
            {
                // Card payments (code 3) that lack a device result are dropped from the device
                // refund instead of blocking it; any other payment without one fails the whole
                // execution with a message.
                var unknownDevicePayments = tmpPayments.Where(o => o.PayDeviceResult == null && o.PayMethodCode == CardPaymentCode).ToList();

                tmpPayments = tmpPayments.Where(o => !unknownDevicePayments.Contains(o)).ToList();

                if (tmpPayments.Any(o => o.PayDeviceResult == null))
                {
                    message = LocalizeExtensions.Localize("未找到pos设备的支付记录，暂不支持退款！");
                    return false;
                }

                // If only such card payments were pending, nothing is sent and success is
                // returned.
                if (!tmpPayments.Any())
                {
                    return true;
                }
            }

            // Each pending record becomes a Refund transaction for its own amount, with null
            // passed as the last argument.
            var deviceRefundInfos = tmpPayments.Select(o => new PosDeviceRefundService.PosDeviceRefundInfo(o.PayMethodCode, o.PayDeviceResult, TransactionType.Refund, o.RefundAmount, null))
                                               .ToList();

            // The service gives a nullable result: true or false is returned directly, and null
            // falls through to a default message if the service left none.
            var refundByPosDeviceResult = _posDeviceRefundService.Refund(ticket, deviceRefundInfos, out message);

            if (refundByPosDeviceResult != null)
            {
                if (refundByPosDeviceResult.Value)
                {
                    // Remarks are added only after a successful device refund.
                    AppendPaymentRemark(context, deviceRefundInfos);
                }

                return refundByPosDeviceResult.Value;
            }

            if (string.IsNullOrWhiteSpace(message))
            {
                message = LocalizeExtensions.Localize("未知的付款方式，暂不支持退款！");
            }

            return false;
        }

        /// <summary>
        /// 根据结账流水设置备注
        /// </summary>
        /// <param name="context"></param>
        /// <param name="refundInfos"></param>
        private static void AppendPaymentRemark(TicketPartialRefundContext context, IEnumerable<PosDeviceRefundService.PosDeviceRefundInfo> refundInfos)
        {
            if (context == null || refundInfos == null)
            {
                return;
            }

            // Joins distinct non-blank remarks with a full-width semicolon, so remarks "A", "A"
            // and a blank give just "A"; an empty result is ignored by the context.
            var refundSummary = string.Join("；", refundInfos.Select(o => o.TicketRemark).Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToArray());

            context.AppendPaymentRemark(refundSummary);
        }
    }
}
