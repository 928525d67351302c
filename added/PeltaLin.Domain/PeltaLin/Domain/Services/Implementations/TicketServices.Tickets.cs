/*
 * Sends the ticket module's refund checks, refunds, reversal and ticket search to the server, and
 * builds upload tickets from till tickets. Every remote call goes through the private generic
 * Request, which picks the order service or the store API by its first argument and unwraps the
 * ApiResult. Request turns any failure into a null result plus a message, and the public methods
 * then map null to false. The refund checks, refunds and search use the order service, while the
 * reversal and its check use the store API. ChangeTicketValid and QueryTicketGenerateContext send
 * nothing and always return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The ticket module's server calls (see ITicketServices.Tickets). Paths: the refund checks of
    /// RemoteServicePaths (order service), the reversal and its check of the store API (PosTouch's
    /// APIMethor: tickets/reverse/v2, ticket/reverse/validate) and the ticket search the module logs
    /// as ticketQuery/search (order service). The refunds themselves are posted next to their
    /// checks (…/refund and …/partRefund, the check paths without /valid): no part names them.
    /// No part names the paths of the transfer check and the generate context, so those two report
    /// that they are not available.
    /// </summary>
    public partial class TicketServices
    {
        /// <summary>
        /// The refund and search paths start with a slash and go to the order service; the two
        /// reverse paths have none and go to the store API, as chosen by the orderApi flag passed
        /// to Request.
        /// </summary>
        private const string RefundAllPath = "/orderService/ticketRefund/refund";
        private const string PartialRefundPath = "/orderService/ticketRefund/partRefund";
        private const string ReversePath = "peltalin-api/api/auth/tickets/reverse/v2";
        private const string ReverseValidatePath = "peltalin-api/api/auth/ticket/reverse/validate";
        private const string TicketQuerySearchPath = "/ticketQuery/search";

        public bool RefundValidateTicketV2(long ticketUid, ref ValidateTicketResponseModel refundInfo, ref string message)
        {
            // refundInfo is always overwritten, with null when the check fails, so a caller cannot
            // keep an earlier value through this call.
            var result = Request<RefundValidateTicketRequestModel, ValidateTicketResponseModel>(true, RemoteServicePaths.RefundValidateTicket,
                new RefundValidateTicketRequestModel { uid = ticketUid }, out message);
            refundInfo = result;
            // Success needs a Success status with non-null Data; emptyIsSuccess is off here, so a
            // success reply without data counts as a failed check.
            return result != null;
        }

        public bool PartRefundValidateTicketV2(long ticketUid, out ValidateTicketResponseModel refundInfo, out string message)
        {
            // This is the same check as the full refund, but through out parameters, so the caller
            // need not initialise them.
            refundInfo = Request<ValidateTicketRequestModel, ValidateTicketResponseModel>(true, RemoteServicePaths.PartRefundValidateTicket,
                new ValidateTicketRequestModel { uid = ticketUid }, out message);
            return refundInfo != null;
        }

        public bool ReverseValidateTicketV2(long ticketUid, ref ValidateTicketResponseModel refundInfo, ref string message)
        {
            // false sends this check to the store API rather than the order service.
            var result = Request<ValidateTicketRequestModel, ValidateTicketResponseModel>(false, ReverseValidatePath,
                new ValidateTicketRequestModel { uid = ticketUid }, out message);
            refundInfo = result;
            return result != null;
        }

        public bool RefundAll(TicketRefundAllRequestModel request, ref long returnTicketUid, ref bool addTicketOnly, ref string message)
        {
            // addTicketOnly is always reported as false, whatever the server answers.
            addTicketOnly = false;
            var result = Request<TicketRefundAllRequestModel, TicketRefundAllResponseModel>(true, RefundAllPath, request, out message);
            if (result == null)
            {
                return false;
            }
            // On failure returnTicketUid keeps the caller's value; on success it becomes the
            // server's newTicketUid.
            returnTicketUid = result.newTicketUid;
            return true;
        }

        public bool PartialRefund(TicketPartialRefundRequestModel request, out long clientTicketId, out bool isSaleRefund, out string message)
        {
            // Both outs start at defaults, so a failed refund leaves clientTicketId at 0;
            // isSaleRefund is never set to true.
            clientTicketId = 0;
            isSaleRefund = false;
            var result = Request<TicketPartialRefundRequestModel, TicketPartialRefundResponseModel>(true, PartialRefundPath, request, out message);
            if (result == null)
            {
                return false;
            }
            clientTicketId = result.newTicketUid;
            return true;
        }

        public bool Reverse(Ticket ticket, long cashierUid, string remark, ref string message)
        {
            if (ticket == null)
            {
                // A null ticket is answered locally and no request is sent.
                message = "单据不存在！";
                return false;
            }
            string msg;
            // emptyIsSuccess is true because the reply's data is not needed: a success reply
            // without data still makes Request return its non-null marker, so ok reflects only the
            // status.
            var ok = Request<ReverseTicketRequestModel, object>(false, ReversePath,
                new ReverseTicketRequestModel { sn = ticket.Sn, cashierUid = cashierUid, remark = remark, version = "2" }, out msg, true) != null;
            message = msg;
            return ok;
        }

        public TicketQuerySearchResponseModel TicketQuerySearch(TicketQuerySearchRequestModel request, ref string message)
        {
            string msg;
            // The result is null on any failure, and message then carries the server's or the
            // exception's text.
            var result = Request<TicketQuerySearchRequestModel, TicketQuerySearchResponseModel>(true, TicketQuerySearchPath, request, out msg);
            message = msg;
            return result;
        }

        public bool ChangeTicketValid(ChangeTicketValidRequest request, ref string message)
        {
            // No request is made; the call always fails with this message.
            message = "单据转账校验服务不可用";
            return false;
        }

        public bool QueryTicketGenerateContext(long ticketUid, out string contextJsonStr, out string contextReplyDescribe)
        {
            // No request is made; contextJsonStr is null and the describe text carries the reason.
            contextJsonStr = null;
            contextReplyDescribe = "单据生成上下文查询服务不可用";
            return false;
        }

        public TicketAddRequestModel.Ticket ConvertTicketToRequest(Ticket ticket, List<TicketItem> ticketItems, List<TicketPayment> ticketPayments, bool isUsingCustomerPoint)
        {
            // A null ticket gives null. Null line or payment lists become empty lists, so the
            // built ticket's ticketItems and ticketpayments are never null.
            if (ticket == null)
            {
                return null;
            }
            // customerPoint is sent only when isUsingCustomerPoint is set, else 0; a line remark
            // is wrapped only when non-empty, and a null payMethodCode is sent as 0.
            return new TicketAddRequestModel.Ticket
            {
                uid = ticket.UId,
                userId = (int?)ticket.UserId,
                sn = ticket.Sn,
                datetime = ticket.Datetime,
                cashierUid = ticket.CashierId,
                totalAmount = ticket.TotalAmount,
                discount = ticket.Discount,
                taxFee = ticket.TaxFee,
                serviceFee = ticket.ServiceFee,
                customerPoint = isUsingCustomerPoint ? ticket.CustomerPoint : 0m,
                remark = ticket.Remark,
                webOrderNo = ticket.WebOrderNO,
                refund = ticket.Refund,
                reversed = ticket.Reversed,
                saleGuiderList = ticket.saleGuiderList,
                discountDetails = ticket.discountDetails,
                ticketItems = (ticketItems ?? new List<TicketItem>()).Select(o => new TicketAddRequestModel.TicketItem
                {
                    productUid = o.ProductUId,
                    name = o.Name,
                    sellPrice = o.SellPrice,
                    discount = o.Discount,
                    quantity = o.Quantity,
                    totalAmount = o.TotalAmount,
                    remark = string.IsNullOrEmpty(o.Remark) ? null : new TicketAddRequestModel.TicketItemRemark { remark = o.Remark },
                    batchNo = o.batchNO,
                    batchCosts = o.batchCosts,
                    saleGuiderList = o.saleGuiderList,
                    PackageUid = o.PackageUid,
                    SellPriceWithoutTax = o.SellPriceWithoutTax,
                    TaxFee = o.TaxFee,
                    discountDetails = o.discountDetails,
                    tagWeighLogSns = o.tagWeighLogSns,
                    ticketItemNextConsumptionReminder = o.ticketItemNextConsumptionReminder,
                }).ToList(),
                ticketpayments = (ticketPayments ?? new List<TicketPayment>()).Select(o => new TicketAddRequestModel.TicketPayment
                {
                    payMethodCode = o.PayMethodCode ?? 0,
                    amount = o.Amount,
                }).ToList(),
            };
        }

        /// <summary>
        /// Posts to the order service (orderApi) or the store API; the data of a successful reply,
        /// else null with the server's (or the exception's) message. emptyIsSuccess: a success
        /// without data counts (returns a non-null marker).
        /// </summary>
        private TResult Request<TApiModel, TResult>(bool orderApi, string path, TApiModel request, out string message, bool emptyIsSuccess = false)
            where TApiModel : BaseApiModel
            where TResult : class
        {
            // message stays empty on success, so callers can show it without a null check.
            message = string.Empty;
            try
            {
                // Both the store and order calls expect the same ApiResult wrapper, whose Data is
                // the typed reply.
                var result = orderApi
                    ? this.DoOrderApiRequest<TApiModel, ApiResult<TResult>>(path, request)
                    : this.DoStoreApiRequest<TApiModel, ApiResult<TResult>>(path, request);
                if (result != null && result.Status == ResponseStatus.Success)
                {
                    // A Success reply without data is null unless emptyIsSuccess is set, in which
                    // case a plain object is returned only as a non-null marker.
                    return result.Data ?? (emptyIsSuccess ? (TResult)(object)new object() : null);
                }
                // With no reply at all, result is null and so is message.
                message = result?.GetMessage();
            }
            catch (Exception ex)
            {
                // The failure is logged with its path, and the exception's own message goes back
                // to the caller.
                LoggerFactory.GetLogger().ErrorAsync("单据服务请求失败：" + path, ex);
                message = ex.Message;
            }
            return null;
        }
    }
}
