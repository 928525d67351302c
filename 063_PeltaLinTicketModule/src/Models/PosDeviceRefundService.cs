/*
 * Refunds ticket payments on the local card and scan terminals by passing each refund item through
 * an ordered chain of device handlers. Refund walks the PosDeviceRefundInfo items and, for each
 * one, calls the handlers in _posDeviceRefundActions until one returns non-null. A handler returns
 * null when the item's pay method name or code is not one it serves, false when it claims the item
 * but cannot refund it, and true on success. Most handlers build a request with GetRefundRequest
 * from the original payment result, adjust device-specific fields and call a device's CallDevice.
 * The ticket and summary helpers only format values for the log lines of the ICBCMIS and
 * LD_E520POS paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// POS 设备退款服务
    /// </summary>
    internal class PosDeviceRefundService
    {
        /// <summary>
        /// Handlers in priority order: Refund tries them front to back for every item, so a handler
        /// listed earlier decides any item it also claims. NotSupportDeviceRefund sits last, so its
        /// message is the one left when no handler claims an item.
        /// </summary>
        private List<PosDeviceRefundAction> _posDeviceRefundActions = new List<PosDeviceRefundAction>();

        /// <summary>
        /// Fills the handler list once per instance; each new PosDeviceRefundService starts with
        /// its own list.
        /// </summary>
        public PosDeviceRefundService()
        {
            InitRefundActions();
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="ticket">退款小票</param>
        /// <param name="refundInfos">退款支付方式信息</param>
        /// <param name="message">消息</param>
        /// <returns>true退款成功，false退款失败，null未退款</returns>
        public bool? Refund(Ticket ticket, IEnumerable<PosDeviceRefundInfo> refundInfos, out string message)
        {
            // Assigned first so the out parameter has a value on every return path, as C#
            // requires.
            message = string.Empty;

            // A null or empty item list returns null, meaning nothing was refunded, rather than
            // false.
            if (refundInfos == null || !refundInfos.Any())
            {
                message = "未包含退款信息！";
                return default(bool?);
            }

            if (_posDeviceRefundActions == null || !_posDeviceRefundActions.Any())
            {
                message = "未发现本地退款设备！";
                return default(bool?);
            }

            // Holds the outcome of the latest item; after the loop it can only be true if every
            // item reached a handler that returned true.
            bool? result = null;
            foreach (var refundInfo in refundInfos)
            {
                // Reset per item so an earlier item's true cannot count for this one when no
                // handler claims it.
                result = default(bool?);
                foreach (var posDeviceRefundAction in _posDeviceRefundActions)
                {
                    // Each handler overwrites message. The caller therefore sees the text from the
                    // handler that decided the item or, when none did, from NotSupportDeviceRefund
                    // as the last one tried; this is how the Allinpay and Lakala notices reach the
                    // caller.
                    result = posDeviceRefundAction(ticket, refundInfo, out message);

                    if (result != null)
                    {
                        // A false ends the whole call at once: later items are not tried, and
                        // items already refunded on their devices stay refunded, since nothing
                        // here reverses them. Example: items A and B, A is refunded with true, B's
                        // device is missing and gives false, so Refund returns false after A's
                        // money was already returned.
                        if (result == false)
                        {
                            return false;
                        }

                        if (result == true)
                        {
                            // The first handler returning true settles this item, and the
                            // remaining handlers are skipped.
                            break;
                        }
                    }
                }

                // No handler claimed this item, so the call returns null even when earlier items
                // were refunded. Example: item one, with code 34 and an empty pay method name, is
                // refunded by GMCTKDeviceRefund; item two has a code no handler knows, so Refund
                // returns null after the first refund has taken place.
                if (result == null)
                {
                    return default(bool?);
                }
            }

            // Reached only when every item returned true, so this is true here.
            return result;
        }

        /// <summary>
        /// Order matters: GMCDeviceRefund precedes JLKDeviceRefund. An item named JLK or JLK_JF is
        /// therefore decided by the GMC handler, and JLKDeviceRefund only sees codes 35 or 36 that
        /// carry other names.
        /// </summary>
        private void InitRefundActions()
        {
            _posDeviceRefundActions.Add(this.GMCDeviceRefund);
            _posDeviceRefundActions.Add(this.GMCTKDeviceRefund);
            _posDeviceRefundActions.Add(this.JLKDeviceRefund);
            _posDeviceRefundActions.Add(this.ABCDeviceRefund);
            _posDeviceRefundActions.Add(this.JLPayDeviceRefund);
            _posDeviceRefundActions.Add(this.ICBCMISPayDeviceRefund);
            _posDeviceRefundActions.Add(this.LDA8DeviceRefund);
            _posDeviceRefundActions.Add(this.LANDIAxPOSA8SDeviceRefund);
            _posDeviceRefundActions.Add(this.NewThirdPartyDriveDeviceRefund);
            _posDeviceRefundActions.Add(this.NotSupportDeviceRefund);
        }

        #region 各种支付的退款设备
        /// <summary>
        /// Last in the chain and refunds nothing. It rejects 农行POS items with false; for Allinpay
        /// and Lakala it leaves a not-supported message but still returns null, so Refund reports
        /// the item as unhandled.
        /// </summary>
        private bool? NotSupportDeviceRefund(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message)
        {
            message = string.Empty;

            // A null ticket or item is treated as not this handler's, so the result is null rather
            // than false; every handler starts with these same two guards.
            if (ticket == null)
            {
                return default(bool?);
            }

            if (refundInfo == null)
            {
                return default(bool?);
            }

            if (refundInfo.PayMethod == PayMethod.农行POS.ToString() || refundInfo.PayMethodCode == -113)
            {
                // The localized template gets the device name and then the item's code in
                // parentheses, for example -113.
                message = string.Format("暂不支持{0}({1})设备退款！".Localize(), "农行POS".Localize(), refundInfo.PayMethodCode);
                return false;
            }

            // Sets a message but does not return false. The item still ends as null, and Refund
            // returns null carrying this text.
            if (refundInfo.PayMethod == PayMethod.Allinpay.ToString())
            {
                message = string.Format("暂不支持{0}设备退款！".Localize(), "通联".Localize());
            }

            // Both Lakala scan modes likewise only set the message, and a matching item returns
            // null.
            if (refundInfo.PayMethod == PayMethod.拉卡拉主扫.ToString() || refundInfo.PayMethod == PayMethod.拉卡拉被扫.ToString())
            {
                message = string.Format("暂不支持{0}设备退款！".Localize(), "拉卡拉".Localize());
            }

            return default(bool?);
        }

        /// <summary>
        /// Handles code 3, the JLK name and IC-card items, refunding them on the GMC terminal. When
        /// a JLPay terminal is present, a non-IC item is offered to JLPayDeviceRefund first.
        /// </summary>
        private bool? GMCDeviceRefund(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message)
        {
            message = string.Empty;

            if (ticket == null)
            {
                return default(bool?);
            }

            if (refundInfo == null)
            {
                return default(bool?);
            }

            // IC-card items are the JLK_JF name, the 银联预付扫码 name or code -85. They skip the JLPay
            // hand-off and are sent with 挥卡 entry.
            var isICCard = (refundInfo.PayMethod == nameof(PayMethod.JLK_JF) || refundInfo.PayMethod == PayMethod.银联预付扫码.ToString() || refundInfo.PayMethodCode == -85);

            if (refundInfo.PayMethodCode == 3 || refundInfo.PayMethod == nameof(PayMethod.JLK) || isICCard)
            {
                // If a JLPay terminal is present, non-IC payments are handed to JLPayDeviceRefund.
                // That method can return null when the payment does not match its own codes, and
                // the payment is then refunded on the GMC terminal below.
                if (JLPayDevice.IsExist && !isICCard)
                {
                    var jlPayResult = this.JLPayDeviceRefund(ticket, refundInfo, out message);
                    if (jlPayResult != null)
                    {
                        // A true or false from JLPay is final; the GMC terminal is not tried after
                        // a JLPay failure.
                        return jlPayResult;
                    }
                }

                // A missing GMC terminal is a claimed failure (false), not null. Enable is read on
                // one new GmcDevice, and the call below uses another new instance.
                if (!new GmcDevice().Enable)
                {
                    message = "未找到GMC的退款设备！".Localize();
                    return false;
                }

                // The original payment record; its identifiers and CreateDate feed the refund
                // request.
                var payDeviceResult = refundInfo.PayDeviceResult;
                if (payDeviceResult == null)
                {
                    message = "未找到付款记录！".Localize();
                    return false;
                }

                // GetRefundRequest gives null for a zero amount or for a transaction type other
                // than Refund or Cancel, which is reported here as a build failure.
                var payDeviceRequest = this.GetRefundRequest(payDeviceResult, refundInfo.RefundAmount, refundInfo.TransactionType);
                if (payDeviceRequest == null)
                {
                    message = "构建退款请求失败！".Localize();
                    return false;
                }

                // Forced to Refund even when the item was a Cancel, so this terminal always
                // receives a refund transaction.
                payDeviceRequest.TransactionType = TransactionType.Refund;
                // Only the original payment day is sent, as eight digits in yyyyMMdd form; the
                // time of day is not sent to this terminal.
                payDeviceRequest.OldDate = payDeviceResult.CreateDate.ToString("yyyyMMdd");
                // The QR code field is sent as 50 spaces rather than as an empty string.
                payDeviceRequest.QRCCode = string.Empty.PadRight(50, ' ');
                if (isICCard)
                {
                    payDeviceRequest.Entry = PayDeviceEntryType.挥卡;
                }

                PayDeviceResult refundPayResult;
                if (!new GmcDevice().CallDevice(payDeviceRequest, out refundPayResult))
                {
                    // Prefers the device's own message, and falls back to the generic text when
                    // CallDevice produced no result object.
                    message = refundPayResult?.Message ?? "退款失败！".Localize();
                    return false;
                }

                return true;
            }

            return default(bool?);
        }

        /// <summary>
        /// Same flow as the GMC branch, for the GmcTK name or code 34 on the GmcTK terminal, but
        /// without the JLPay hand-off or the IC entry type.
        /// </summary>
        private bool? GMCTKDeviceRefund(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message)
        {
            message = string.Empty;

            if (ticket == null)
            {
                return default(bool?);
            }

            if (refundInfo == null)
            {
                return default(bool?);
            }

            if (refundInfo.PayMethod == PayMethod.GmcTK.ToString() || refundInfo.PayMethodCode == 34)
            {
                if (!new GmcTKDevice().Enable)
                {
                    message = "未找到GMCTK的退款设备！".Localize();
                    return false;
                }

                var payDeviceResult = refundInfo.PayDeviceResult;
                if (payDeviceResult == null)
                {
                    message = "未找到付款记录！".Localize();
                    return false;
                }

                var payDeviceRequest = this.GetRefundRequest(payDeviceResult, refundInfo.RefundAmount, refundInfo.TransactionType);
                if (payDeviceRequest == null)
                {
                    message = "构建退款请求失败！".Localize();
                    return false;
                }

                // As in the GMC path, Cancel items are sent as Refund.
                payDeviceRequest.TransactionType = TransactionType.Refund;
                payDeviceRequest.OldDate = payDeviceResult.CreateDate.ToString("yyyyMMdd");
                payDeviceRequest.QRCCode = string.Empty.PadRight(50, ' ');

                PayDeviceResult refundPayResult;
                if (!new GmcTKDevice().CallDevice(payDeviceRequest, out refundPayResult))
                {
                    message = refundPayResult?.Message ?? "退款失败！".Localize();
                    return false;
                }

                return true;
            }

            return default(bool?);
        }

        /// <summary>
        /// Claims the JLK and JLK_JF names or codes 35 and 36 and refunds them on the GmcJLK
        /// terminal. Items named JLK or JLK_JF have already been decided by GMCDeviceRefund, which
        /// runs earlier in the chain.
        /// </summary>
        private bool? JLKDeviceRefund(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message)
        {
            message = string.Empty;

            if (ticket == null)
            {
                return default(bool?);
            }

            if (refundInfo == null)
            {
                return default(bool?);
            }

            if (refundInfo.PayMethod == nameof(PayMethod.JLK) || refundInfo.PayMethodCode == 35 || refundInfo.PayMethod == nameof(PayMethod.JLK_JF) || refundInfo.PayMethodCode == 36)
            {
                if (!new GmcJLKDevice().Enable)
                {
                    message = "未找到GMCJLK的退款设备！".Localize();
                    return false;
                }

                var payDeviceResult = refundInfo.PayDeviceResult;
                if (payDeviceResult == null)
                {
                    message = "未找到付款记录！".Localize();
                    return false;
                }

                var payDeviceRequest = this.GetRefundRequest(payDeviceResult, refundInfo.RefundAmount, refundInfo.TransactionType);
                if (payDeviceRequest == null)
                {
                    message = "构建退款请求失败！".Localize();
                    return false;
                }

                payDeviceRequest.TransactionType = TransactionType.Refund;
                payDeviceRequest.OldDate = payDeviceResult.CreateDate.ToString("yyyyMMdd");
                payDeviceRequest.QRCCode = string.Empty.PadRight(50, ' ');

                PayDeviceResult refundPayResult;
                if (!new GmcJLKDevice().CallDevice(payDeviceRequest, out refundPayResult))
                {
                    message = refundPayResult?.Message ?? "退款失败！".Localize();
                    return false;
                }

                return true;
            }

            return default(bool?);
        }

        /// <summary>
        /// Claims the 农行POS name or code -113 and refunds on the ABC terminal; unlike the GMC
        /// family, it leaves the QR code field unset.
        /// </summary>
        private bool? ABCDeviceRefund(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message)
        {
            message = string.Empty;

            if (ticket == null)
            {
                return default(bool?);
            }

            if (refundInfo == null)
            {
                return default(bool?);
            }

            if (refundInfo.PayMethod == PayMethod.农行POS.ToString() || refundInfo.PayMethodCode == -113)
            {
                // IsExist is read on the type, so presence is checked without creating a device.
                if (!ABCDevice.IsExist)
                {
                    message = "未找到农行的退款设备！".Localize();
                    return false;
                }

                var payDeviceResult = refundInfo.PayDeviceResult;
                if (payDeviceResult == null)
                {
                    message = "未找到付款记录！".Localize();
                    return false;
                }

                var payDeviceRequest = this.GetRefundRequest(payDeviceResult, refundInfo.RefundAmount, refundInfo.TransactionType);
                if (payDeviceRequest == null)
                {
                    message = "构建退款请求失败！".Localize();
                    return false;
                }

                payDeviceRequest.TransactionType = TransactionType.Refund;
                payDeviceRequest.OldDate = payDeviceResult.CreateDate.ToString("yyyyMMdd");

                PayDeviceResult refundPayResult;
                if (!new ABCDevice().CallDevice(payDeviceRequest, out refundPayResult))
                {
                    message = refundPayResult?.Message ?? "退款失败！".Localize();
                    return false;
                }

                return true;
            }

            return default(bool?);
        }

        /// <summary>
        /// Claims codes -1131 and -1139 or the JLPay and JLPayYL names. GMCDeviceRefund also calls
        /// it directly, and there a null result lets the GMC terminal take over.
        /// </summary>
        private bool? JLPayDeviceRefund(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message)
        {
            message = string.Empty;

            if (ticket == null)
            {
                return default(bool?);
            }

            if (refundInfo == null)
            {
                return default(bool?);
            }

            if (refundInfo.PayMethodCode == -1131 || refundInfo.PayMethodCode == -1139 || refundInfo.PayMethod == PayMethod.JLPay.ToString() || refundInfo.PayMethod == PayMethod.JLPayYL.ToString())
            {
                if (!JLPayDevice.IsExist)
                {
                    message = "未找到JL的退款设备！".Localize();
                    return false;
                }

                var payDeviceResult = refundInfo.PayDeviceResult;
                if (payDeviceResult == null)
                {
                    message = "未找到付款记录！".Localize();
                    return false;
                }

                var payDeviceRequest = this.GetRefundRequest(payDeviceResult, refundInfo.RefundAmount, refundInfo.TransactionType);
                if (payDeviceRequest == null)
                {
                    message = "构建退款请求失败！".Localize();
                    return false;
                }

                payDeviceRequest.TransactionType = TransactionType.Refund;
                // The item's own code is sent as text; for example, code -1139 becomes "-1139".
                payDeviceRequest.PayCode = refundInfo.PayMethodCode.ToString() ?? string.Empty;
                // Unlike the GMC family, the old date here also carries the time: 14 characters,
                // yyyyMMdd followed by HHmmss.
                payDeviceRequest.OldDate = payDeviceResult.CreateDate.ToString("yyyyMMdd") + payDeviceResult.CreateDate.ToString("HHmmss");
                payDeviceRequest.TicketUId = ticket.UId.ToString();//防止扫码后SID对应不上

                PayDeviceResult refundPayResult;
                if (!new JLPayDevice().CallDevice(payDeviceRequest, out refundPayResult))
                {
                    message = refundPayResult?.Message ?? "退款失败！".Localize();
                    return false;
                }

                return true;
            }

            return default(bool?);
        }

        /// <summary>
        /// Claims code -1141 or the LD_E520POS name and logs each step. Code -1141 goes to the
        /// legacy RefundByLDE520POS call, while a match by name alone is refunded through
        /// ICBCMISPayDevice with a built request.
        /// </summary>
        private bool? ICBCMISPayDeviceRefund(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message)
        {
            message = string.Empty;

            if (ticket == null)
            {
                return default(bool?);
            }

            if (refundInfo == null)
            {
                return default(bool?);
            }

            if (refundInfo.PayMethodCode == -1141 || refundInfo.PayMethod == PayMethod.LD_E520POS.ToString())
            {
                // Logged on entry, before the presence check, so every claimed item appears in the
                // log whatever its outcome.
                LoggerFactory.GetLogger().InfoFormat("[TicketModule][ICBCMIS设备退款] 命中退款分支，ticketSn={0}, ticketUid={1}, payMethod={2}, payMethodCode={3}, amount={4}, transactionType={5}, deviceExist={6}",
                    this.GetTicketSn(ticket),
                    this.GetTicketUid(ticket),
                    refundInfo.PayMethod ?? string.Empty,
                    refundInfo.PayMethodCode,
                    refundInfo.RefundAmount,
                    refundInfo.TransactionType,
                    ICBCMISPayDevice.IsExist);

                // A missing device is a claimed failure and is logged as a warning with the item's
                // details.
                if (!ICBCMISPayDevice.IsExist)
                {
                    message = "未找到LD_E520POS的退款设备！".Localize();
                    LoggerFactory.GetLogger().WarnFormat("[TicketModule][ICBCMIS设备退款] 本地未检测到LD_E520POS/ICBCMIS退款设备，ticketSn={0}, ticketUid={1}, payMethod={2}, payMethodCode={3}, amount={4}, message={5}",
                        this.GetTicketSn(ticket),
                        this.GetTicketUid(ticket),
                        refundInfo.PayMethod ?? string.Empty,
                        refundInfo.PayMethodCode,
                        refundInfo.RefundAmount,
                        message);
                    return false;
                }

                var payDeviceResult = refundInfo.PayDeviceResult;
                if (payDeviceResult == null)
                {
                    message = "未找到付款记录！".Localize();
                    LoggerFactory.GetLogger().WarnFormat("[TicketModule][ICBCMIS设备退款] 缺失本地支付记录，ticketSn={0}, ticketUid={1}, payMethod={2}, payMethodCode={3}, amount={4}, message={5}",
                        this.GetTicketSn(ticket),
                        this.GetTicketUid(ticket),
                        refundInfo.PayMethod ?? string.Empty,
                        refundInfo.PayMethodCode,
                        refundInfo.RefundAmount,
                        message);
                    return false;
                }

                // Only the numeric code -1141 takes the legacy path; an item matched by the
                // LD_E520POS name but carrying another code continues to the request below.
                if (refundInfo.PayMethodCode == -1141)
                {
                    return this.RefundByLDE520POS(ticket, refundInfo, payDeviceResult, out message);
                }

                // This path keeps the item's transaction type, so a Cancel is sent as Cancel and
                // not forced to Refund.
                var payDeviceRequest = this.GetRefundRequest(payDeviceResult, refundInfo.RefundAmount, refundInfo.TransactionType);
                if (payDeviceRequest == null)
                {
                    message = "构建退款请求失败！".Localize();
                    LoggerFactory.GetLogger().WarnFormat("[TicketModule][ICBCMIS设备退款] 构建退款请求失败，ticketSn={0}, ticketUid={1}, payMethod={2}, payMethodCode={3}, amount={4}, payResult={5}, message={6}",
                        this.GetTicketSn(ticket),
                        this.GetTicketUid(ticket),
                        refundInfo.PayMethod ?? string.Empty,
                        refundInfo.PayMethodCode,
                        refundInfo.RefundAmount,
                        this.BuildPayResultSummary(payDeviceResult),
                        message);
                    return false;
                }

                // Date and time of the original payment as 14 characters, as in the JLPay path.
                payDeviceRequest.OldDate = payDeviceResult.CreateDate.ToString("yyyyMMdd") + payDeviceResult.CreateDate.ToString("HHmmss");
                payDeviceRequest.TicketUId = ticket.UId.ToString();

                // Both the outgoing request and the original payment are logged, so a device
                // failure can be matched to its source payment.
                LoggerFactory.GetLogger().InfoFormat("[TicketModule][ICBCMIS设备退款] 调用设备前，ticketSn={0}, ticketUid={1}, request={2}, payResult={3}",
                    this.GetTicketSn(ticket),
                    this.GetTicketUid(ticket),
                    this.BuildRequestSummary(payDeviceRequest),
                    this.BuildPayResultSummary(payDeviceResult));

                PayDeviceResult refundPayResult;
                if (!new ICBCMISPayDevice().CallDevice(payDeviceRequest, out refundPayResult))
                {
                    message = refundPayResult?.Message ?? "退款失败！".Localize();
                    LoggerFactory.GetLogger().WarnFormat("[TicketModule][ICBCMIS设备退款] 设备调用失败，ticketSn={0}, ticketUid={1}, request={2}, result={3}, message={4}",
                        this.GetTicketSn(ticket),
                        this.GetTicketUid(ticket),
                        this.BuildRequestSummary(payDeviceRequest),
                        this.BuildPayResultSummary(refundPayResult),
                        message);
                    return false;
                }

                LoggerFactory.GetLogger().InfoFormat("[TicketModule][ICBCMIS设备退款] 设备调用成功，ticketSn={0}, ticketUid={1}, request={2}, result={3}",
                    this.GetTicketSn(ticket),
                    this.GetTicketUid(ticket),
                    this.BuildRequestSummary(payDeviceRequest),
                    this.BuildPayResultSummary(refundPayResult));

                return true;
            }

            return default(bool?);
        }

        /// <summary>
        /// Refunds on the LD_E520POS terminal through the UnionPay BackPay call, using only fields
        /// of the original payment. It returns a plain bool because ICBCMISPayDeviceRefund has
        /// already claimed the item.
        /// </summary>
        private bool RefundByLDE520POS(Ticket ticket, PosDeviceRefundInfo refundInfo, PayDeviceResult payResult, out string message)
        {
            message = string.Empty;

            // Logs every original-payment field passed to BackPay, next to the requested refund
            // amount and type.
            LoggerFactory.GetLogger().InfoFormat(
                "[TicketModule][LD_E520POS设备退款] 调用旧版LD_E520POS退款接口前，ticketSn={0}, ticketUid={1}, payMethod={2}, payMethodCode={3}, amount={4}, transactionType={5}, oldAmount={6}, oldTraceNo={7}, oldRefNo={8}, oldDate={9}, oldTime={10}, batchNo={11}, merTradeNo={12}, authNo={13}, payResult={14}",
                this.GetTicketSn(ticket),
                this.GetTicketUid(ticket),
                refundInfo.PayMethod ?? string.Empty,
                refundInfo.PayMethodCode,
                refundInfo.RefundAmount,
                refundInfo.TransactionType,
                payResult.Amount ?? string.Empty,
                payResult.CertificateNumber ?? string.Empty,
                payResult.TradingRefNumber ?? string.Empty,
                payResult.CreateDate.ToString("yyyyMMdd"),
                payResult.CreateDate.ToString("HHmmss"),
                payResult.BatchNumber ?? string.Empty,
                payResult.MerchantNumber ?? string.Empty,
                payResult.AuthorizationNumber ?? string.Empty,
                this.BuildPayResultSummary(payResult));

            var callGmc = PosTouch.UnionPay.CallGmc.LD_E520POS;
            // The amount sent is the original payment's Amount string; refundInfo.RefundAmount
            // appears only in the log above. The arguments are positional, so their order must
            // match BackPay's parameter list, and a null ticket would send 0 as the ticket id.
            var unionPayResult = callGmc.BackPay(
                payResult.Amount,
                payResult.CertificateNumber,
                string.Empty,
                payResult.TradingRefNumber,
                payResult.CreateDate.ToString("yyyyMMdd"),
                "01",
                string.Empty,
                ticket == null ? 0 : ticket.UId,
                payResult.AuthorizationNumber,
                payResult.CreateDate.ToString("HHmmss"),
                payResult.BatchNumber,
                payResult.MerchantNumber,
                string.Empty,
                string.Empty,
                false);

            LoggerFactory.GetLogger().InfoFormat(
                "[TicketModule][LD_E520POS设备退款] 旧版LD_E520POS退款接口返回，ticketSn={0}, ticketUid={1}, result={2}",
                this.GetTicketSn(ticket),
                this.GetTicketUid(ticket),
                this.BuildUnionPayResultSummary(unionPayResult));

            // Only RetCode "00" counts as success. Any other code, including null, is a failure
            // whose message is prefixed with the localized label.
            if (unionPayResult.RetCode != "00")
            {
                message = "三方支付退款操作：".Localize() + unionPayResult.Message;
                LoggerFactory.GetLogger().WarnFormat(
                    "[TicketModule][LD_E520POS设备退款] 旧版LD_E520POS退款失败，ticketSn={0}, ticketUid={1}, retCode={2}, message={3}",
                    this.GetTicketSn(ticket),
                    this.GetTicketUid(ticket),
                    unionPayResult.RetCode ?? string.Empty,
                    unionPayResult.Message ?? string.Empty);
                return false;
            }

            // Printing happens only after a successful refund, on the same CallGmc instance that
            // ran BackPay.
            callGmc.Print();
            LoggerFactory.GetLogger().InfoFormat(
                "[TicketModule][LD_E520POS设备退款] 旧版LD_E520POS退款成功并触发打印，ticketSn={0}, ticketUid={1}",
                this.GetTicketSn(ticket),
                this.GetTicketUid(ticket));
            return true;
        }

        /// <summary>
        /// Claims codes -3219 to -3222 and looks up the enabled driver config for that code to
        /// learn its payment mode. It then refunds on the LANDIAxPOSA8S terminal with a mode code
        /// derived from that payment mode.
        /// </summary>
        private bool? LANDIAxPOSA8SDeviceRefund(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message)
        {
            message = string.Empty;

            if (ticket == null)
            {
                return default(bool?);
            }

            if (refundInfo == null)
            {
                return default(bool?);
            }

            //新三方支付
            if (refundInfo.PayMethodCode == -3222
                || refundInfo.PayMethodCode == -3219
                || refundInfo.PayMethodCode == -3220
                || refundInfo.PayMethodCode == -3221)
            {
                // Reads driver configs from the payment repository (a null list becomes empty),
                // keeps those with Enable equal to 1, maps them to POSDeviceConfig and takes the
                // first whose code equals the item's. When two enabled configs share a code, the
                // first one listed wins.
                var posDevice = (PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IPaymentRepository>(false)
                                    .GetNewThirdPartyDrivePayConfigs() ?? new List<NewThirdPartyDrivePayConfig>())
                            .Where(o => o.Enable == 1)
                            .Select(o => new POSDeviceConfig()
                            {
                                userId = o.UserId,
                                deviceId = o.DeviceId,
                                nameEn = o.NameEN,
                                clientShowName = o.ClientShowName,
                                payMethod = o.Paymethod,
                                payMethodCode = o.PaymethodCode,
                                enable = o.Enable,
                                payConfig = o.PayConfig,
                                clientType = o.ClientType,
                            })
                            .ToList()
                            .FirstOrDefault(o => o.payMethodCode == refundInfo.PayMethodCode);

                // A missing enabled config for the code is a claimed failure, and it shares its
                // message with the missing-device case below.
                if (posDevice == null)
                {
                    message = "未找到LANDIAxPOSA8S的退款设备！".Localize();
                    return false;
                }

                // The mode text is upper-cased, so "card" and "CARD" reach the same branch; a null
                // mode becomes empty and lands in the unknown-mode branch.
                var paymentMode = posDevice.GetPayMode()?.ToUpper() ?? string.Empty;

                var device = new LANDIAxPOSA8SDevice();
                if (!device.Enable)
                {
                    message = "未找到LANDIAxPOSA8S的退款设备！".Localize();
                    return false;
                }

                var payDeviceResult = refundInfo.PayDeviceResult;
                if (payDeviceResult == null)
                {
                    message = "未找到付款记录！".Localize();
                    return false;
                }

                var payDeviceRequest = this.GetRefundRequest(payDeviceResult, refundInfo.RefundAmount, refundInfo.TransactionType);
                if (payDeviceRequest == null)
                {
                    message = "构建退款请求失败！".Localize();
                    return false;
                }

                // Sets the code, currency, original ticket number and no entry type; the
                // transaction type from GetRefundRequest is kept as given.
                payDeviceRequest.PayCode = refundInfo.PayMethodCode.ToString();
                payDeviceRequest.Currency = payDeviceResult.Currency;
                payDeviceRequest.TransTicketNo = payDeviceResult.TransTicketNo;
                payDeviceRequest.Entry = PayDeviceEntryType.None;
                // Prefers the order id recorded with the original payment, and falls back to the
                // current ticket's UId.
                payDeviceRequest.TicketUId = payDeviceResult.OrderUId ?? ticket.UId.ToString();

                // Maps the mode to the device's numeric mode string; for example, a config mode of
                // "Octopus" upper-cases to OCTOPUS and sends 900200004.
                if (paymentMode == "POS_SCAN_CLIENT")
                {
                    payDeviceRequest.PaymentMode = "100300001";//POS扫码
                }
                else if (paymentMode == "CLIENT_SCAN_POS")
                {
                    payDeviceRequest.PaymentMode = "100300002";
                }
                else if (paymentMode == "CARD")
                {
                    payDeviceRequest.PaymentMode = "100100001";//刷卡
                }
                else if (paymentMode == "OCTOPUS")
                {
                    payDeviceRequest.PaymentMode = "900200004";//八达通
                }
                else
                {
                    // Any other mode fails the item with false before the device is called.
                    message = "未知的退款模式：paymentMode";
                    return false;
                }

                PayDeviceResult refundPayResult;
                if (!device.CallDevice(payDeviceRequest, out refundPayResult))
                {
                    message = refundPayResult?.Message ?? "退款失败！".Localize();
                    return false;
                }

                return true;
            }

            return default(bool?);
        }

        /// <summary>
        /// Claims only code -1706 and refunds through OKCashierPayDevice. It is the only handler
        /// that writes back into the item, setting TicketRemark after a successful refund.
        /// </summary>
        private bool? NewThirdPartyDriveDeviceRefund(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message)
        {
            message = string.Empty;

            if (ticket == null)
            {
                return default(bool?);
            }

            if (refundInfo == null)
            {
                return default(bool?);
            }

            // Returns null early for any other code, instead of wrapping its work in a match block
            // like the other handlers.
            if (refundInfo.PayMethodCode != -1706)
            {
                return default(bool?);
            }

            var payDeviceResult = refundInfo.PayDeviceResult;
            if (payDeviceResult == null)
            {
                message = "未找到付款记录！".Localize();
                return false;
            }

            // The request is built before the device is checked, so a build failure is reported
            // even when no OKCashier device is present.
            var payDeviceRequest = this.GetRefundRequest(payDeviceResult, refundInfo.RefundAmount, refundInfo.TransactionType);
            if (payDeviceRequest == null)
            {
                message = "构建退款请求失败！".Localize();
                return false;
            }

            payDeviceRequest.Entry = PayDeviceEntryType.None;
            payDeviceRequest.PayCode = refundInfo.PayMethodCode.ToString();
            // Mode and currency come straight from the original payment, not from a config lookup
            // as in the LANDI path.
            payDeviceRequest.PaymentMode = payDeviceResult.PaymentMode ?? string.Empty;
            payDeviceRequest.Currency = payDeviceResult.Currency;
            payDeviceRequest.TicketUId = payDeviceResult.OrderUId ?? ticket.UId.ToString();

            var posDevice = new OKCashierPayDevice();
            if (!posDevice.Enable)
            {
                message = "未找到OK收银台的退款设备！".Localize();
                return false;
            }

            PayDeviceResult refundPayResult;
            if (!posDevice.CallDevice(payDeviceRequest, out refundPayResult))
            {
                message = refundPayResult?.Message ?? "退款失败！".Localize();
                return false;
            }

            // 退款成功，写入退款备注
            string merchantApplyFeeDesc;
            // The remark is set on the caller's item object, so the caller can read it after
            // Refund returns.
            refundInfo.TicketRemark = OKCashierRefundRemarkHelper.BuildRemark(payDeviceResult, out merchantApplyFeeDesc);

            return true;
        }

        /// <summary>
        /// Claims codes -1325 to -1329 and refunds them on the LianDiA8 terminal.
        /// </summary>
        private bool? LDA8DeviceRefund(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message)
        {
            message = string.Empty;

            if (ticket == null)
            {
                return default(bool?);
            }

            if (refundInfo == null)
            {
                return default(bool?);
            }

            if (refundInfo.PayMethodCode == -1325 || refundInfo.PayMethodCode == -1326
                || refundInfo.PayMethodCode == -1327 || refundInfo.PayMethodCode == -1328
                || refundInfo.PayMethodCode == -1329)
            {
                if (!LianDiA8PayDevice.IsExist)
                {
                    message = "未找到LD_A8的退款设备！".Localize();
                    return false;
                }

                var payDeviceResult = refundInfo.PayDeviceResult;
                if (payDeviceResult == null)
                {
                    message = "未找到付款记录！".Localize();
                    return false;
                }

                var payDeviceRequest = this.GetRefundRequest(payDeviceResult, refundInfo.RefundAmount, refundInfo.TransactionType);
                if (payDeviceRequest == null)
                {
                    message = "构建退款请求失败！".Localize();
                    return false;
                }

                payDeviceRequest.PayCode = refundInfo.PayMethodCode.ToString() ?? string.Empty;
                // The old date is the original result's TradingDate text as recorded, not a value
                // formatted from CreateDate as in the other paths; null becomes empty.
                payDeviceRequest.OldDate = payDeviceResult.TradingDate ?? string.Empty;

                PayDeviceResult refundPayResult;
                if (!new LianDiA8PayDevice().CallDevice(payDeviceRequest, out refundPayResult))
                {
                    message = refundPayResult?.Message ?? "退款失败！".Localize();
                    return false;
                }

                return true;
            }

            return default(bool?);
        }
        #endregion

        /// <summary>
        /// Builds the common refund request from the original payment: terminal and operator
        /// numbers from system settings, the requested amount and type, and the original invoice,
        /// authorization, trace, batch, reference and merchant trade numbers. It returns null for a
        /// missing payment, a zero amount or a type other than Refund or Cancel, and every caller
        /// turns that null into false.
        /// </summary>
        private PayDeviceRequest GetRefundRequest(PayDeviceResult payDeviceResult, decimal amount, TransactionType transactionType)
        {
            if (payDeviceResult == null)
            {
                return null;
            }

            // Only an amount of exactly zero is rejected here; the PosDeviceRefundInfo constructor
            // already refuses amounts of zero or less.
            if (amount == default(decimal))
            {
                return null;
            }

            if (transactionType != TransactionType.Refund && transactionType != TransactionType.Cancel)
            {
                return null;
            }

            var configRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false);
            // The terminal and operator numbers are read from system settings, with the client
            // device id and the current cashier's job number passed alongside their keys.
            var posId = configRepository.GetValue(SystemSettingKey.终端编号, PosClientContext.DeviceId);
            var operId = configRepository.GetValue(SystemSettingKey.操作员编号, Cashier.Current.JobNumber);
            // Original identifiers are copied under the names the devices use: CertificateNumber
            // becomes OldTraceNo and TradingRefNumber becomes OldRefNo. Missing values become
            // empty strings.
            var payDeviceRequest = new PayDeviceRequest
            {
                PosId = posId,
                OperId = operId,
                TransactionType = transactionType,
                Amount = amount,
                InvoiceNumber = payDeviceResult.InvoiceNumber ?? string.Empty,
                AuthorizationNumber = payDeviceResult.AuthorizationNumber ?? string.Empty,
                OldTraceNo = payDeviceResult.CertificateNumber ?? string.Empty,
                BatchNumber = payDeviceResult.BatchNumber ?? string.Empty,
                OldRefNo = payDeviceResult.TradingRefNumber ?? string.Empty,
                MerchantTradeNumber = payDeviceResult.MerchantTradeNumber ?? string.Empty
            };

            return payDeviceRequest;
        }

        /// <summary>
        /// Gives the ticket serial for log lines; a null ticket logs as empty.
        /// </summary>
        private string GetTicketSn(Ticket ticket)
        {
            return ticket?.Sn ?? string.Empty;
        }

        /// <summary>
        /// UId is read through ?., so a null ticket yields empty text instead of throwing.
        /// </summary>
        private string GetTicketUid(Ticket ticket)
        {
            return ticket?.UId.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Builds a one-line summary of the fields that identify the refund being sent; it returns
        /// empty for null, so the log calls never fail on it.
        /// </summary>
        private string BuildRequestSummary(PayDeviceRequest request)
        {
            if (request == null)
            {
                return string.Empty;
            }

            return string.Format(
                "amount={0}, transactionType={1}, oldDate={2}, oldTraceNo={3}, oldRefNo={4}, payCode={5}, ticketUid={6}",
                request.Amount,
                request.TransactionType,
                request.OldDate ?? string.Empty,
                request.OldTraceNo ?? string.Empty,
                request.OldRefNo ?? string.Empty,
                request.PayCode ?? string.Empty,
                request.TicketUId ?? string.Empty);
        }

        /// <summary>
        /// Summarizes a payment result for the logs; it is used both for the original payment and
        /// for the device's refund result.
        /// </summary>
        private string BuildPayResultSummary(PayDeviceResult payResult)
        {
            if (payResult == null)
            {
                return string.Empty;
            }

            return string.Format(
                "retCode={0}, message={1}, amount={2}, createDate={3}, oldTraceNo={4}, oldRefNo={5}, batchNo={6}, ticketPaymentUid={7}",
                payResult.RetCode ?? string.Empty,
                payResult.Message ?? string.Empty,
                payResult.Amount ?? string.Empty,
                payResult.CreateDate,
                payResult.CertificateNumber ?? string.Empty,
                payResult.TradingRefNumber ?? string.Empty,
                payResult.BatchNumber ?? string.Empty,
                payResult.TicketPaymentUid);
        }

        /// <summary>
        /// Gives the same summary for the UnionPayResult returned by BackPay, without a payment
        /// uid.
        /// </summary>
        private string BuildUnionPayResultSummary(PeltaLin.Domain.Objects.UnionPayResult payResult)
        {
            if (payResult == null)
            {
                return string.Empty;
            }

            return string.Format(
                "retCode={0}, message={1}, amount={2}, createDate={3}, oldTraceNo={4}, oldRefNo={5}, batchNo={6}",
                payResult.RetCode ?? string.Empty,
                payResult.Message ?? string.Empty,
                payResult.Amount ?? string.Empty,
                payResult.CreateDate,
                payResult.CertificateNumber ?? string.Empty,
                payResult.TradingRefNumber ?? string.Empty,
                payResult.BatchNumber ?? string.Empty);
        }

        /// <summary>
        /// Only the member names matter here: each use turns a member into text with ToString or
        /// nameof and compares it with PosDeviceRefundInfo.PayMethod. JLK and 银联卡 share a value, as
        /// do JLK_JF and 银联预付卡, and ToString on a shared value may return either name; nameof,
        /// which the code uses for JLK and JLK_JF, always yields the written identifier.
        /// </summary>
        private enum PayMethod
        {
            拉卡拉主扫 = 0,
            拉卡拉被扫 = 1,
            Allinpay = 2,
            GmcTK = 3,
            JLK = 4,
            JLK_JF = 5,
            银联卡 = 4,
            银联预付卡 = 5,
            银联预付扫码 = 6,
            农行POS = 28,
            JLPay = -1131,
            JLPayYL = -1139,
            LD_E520POS = -1141,
        }

        /// <summary>
        /// Describes one payment to refund. Everything is read-only except TicketRemark, which a
        /// handler may set after a successful refund.
        /// </summary>
        public class PosDeviceRefundInfo
        {
            /// <summary>
            /// Throws ArgumentException, with no message, for any type other than Cancel or Refund,
            /// for a null original result, or for an amount of zero or less. Any constructed item
            /// therefore has a non-null result and a positive amount. When payMethod is omitted,
            /// handlers can match the item only by its code.
            /// </summary>
            public PosDeviceRefundInfo(int payMethodCode, PayDeviceResult payDeviceResult, TransactionType transactionType, decimal amount, string payMethod = "")
            {
                if (transactionType != TransactionType.Cancel && transactionType != TransactionType.Refund)
                {
                    throw new ArgumentException();
                }

                if (payDeviceResult == null)
                {
                    throw new ArgumentException();
                }

                if (amount <= default(decimal))
                {
                    throw new ArgumentException();
                }

                this.PayMethodCode = payMethodCode;
                this.PayDeviceResult = payDeviceResult;
                this.TransactionType = transactionType;
                this.RefundAmount = amount;
                this.PayMethod = payMethod;
            }

            /// <summary>
            /// 支付方式名称
            /// </summary>
            public string PayMethod { get; }

            /// <summary>
            /// 支付方式
            /// </summary>
            public int PayMethodCode { get; }

            /// <summary>
            /// 原付款结果
            /// </summary>
            public PayDeviceResult PayDeviceResult { get; }

            /// <summary>
            /// 退款金额
            /// </summary>
            public decimal RefundAmount { get; }

            /// <summary>
            /// 交易类型
            /// </summary>
            public TransactionType TransactionType { get; }

            /// <summary>
            /// 退款后是否需要再次打印付款结果
            /// </summary>
            public bool? NeedPrintTicket { get; }

            /// <summary>
            /// 退款备注
            /// </summary>
            public string TicketRemark { get; set; }
        }

        /// <summary>
        /// The contract for every handler: null means the item is not this handler's, false means
        /// it was claimed and failed with message saying why, and true means the device refunded
        /// it.
        /// </summary>
        private delegate bool? PosDeviceRefundAction(Ticket ticket, PosDeviceRefundInfo refundInfo, out string message);
    }
}
