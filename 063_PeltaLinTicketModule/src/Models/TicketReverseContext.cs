/*
 * Holds the state shared across one ticket reversal: the request, the payments the client itself
 * must refund, and a growing payment remark. The constructor derives that payment list once from
 * the server's validation response, so channels read a fixed list. AppendPaymentRemark lets
 * channels add remarks after they refund. Payments the response marks for server refund are left
 * out of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;

namespace PeltaLin.TicketModule.Models
{
    public class TicketReverseContext
    {
        internal TicketReverseContext(TicketReverseServiceRequestModel request, ValidateTicketResponseModel validateTicketResponseModel)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            this.Request = request;
            // GetNeedClentRefundPayments throws on a null validation response, so a context cannot
            // be built without one.
            NeedClentRefundPayments = GetNeedClentRefundPayments(request, validateTicketResponseModel);
        }

        public TicketReverseServiceRequestModel Request { get; }
        public IEnumerable<TicketPayment> NeedClentRefundPayments { get; }
        public string PaymentRemark { get; private set; }

        /// <summary>
        /// Blank remarks are ignored, and the first non-blank remark is stored as-is.
        /// </summary>
        public void AppendPaymentRemark(string remark)
        {
            if (string.IsNullOrWhiteSpace(remark))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(PaymentRemark))
            {
                PaymentRemark = remark;
                return;
            }

            // Distinct drops the new remark only when it equals the whole existing string: "A"
            // followed by "A" stays "A", but "A；B" followed by "A" becomes "A；B；A".
            PaymentRemark = string.Join("；", new[] { PaymentRemark, remark }
                .Where(o => !string.IsNullOrWhiteSpace(o))
                .Distinct()
                .ToArray());
        }

        private IEnumerable<TicketPayment> GetNeedClentRefundPayments(TicketReverseServiceRequestModel request, ValidateTicketResponseModel validateTicketResponseModel)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            if (validateTicketResponseModel == null)
            {
                throw new ArgumentNullException("validateTicketResponseModel");
            }

            List<TicketPayment> resultList = new List<TicketPayment>();
            // A missing response section or an empty list yields an empty result rather than null.
            var refundInfo = validateTicketResponseModel.refundInfos?.refundPayments?.ToList();
            if (refundInfo != null && refundInfo.Any())
            {
                foreach (var refundPayment in refundInfo)
                {
                    // Method code 54 expands into its appoint payments that are not refunded by
                    // the server, replacing the single entry; the outer entry's serverRefund flag
                    // is not consulted for it.
                    if (refundPayment.payMethodCode == 54)
                    {
                        //储值支付方式时，拆分成多个自定义储值付款一起给客户端退款
                        var refundPayments = validateTicketResponseModel?.refundInfos?.RefundAppointPayments?.Where(o => !o.serverRefund)?.ToList();
                        if (refundPayments != null && refundPayments.Any())
                        {
                            foreach (var tmpRefundAppointPayment in refundPayments)
                            {
                                PayDeviceResult payDeviceResult = null;
                                // A blank localPayHistory leaves PayDeviceResult null, which the
                                // device channel treats as a missing local record.
                                if (!string.IsNullOrWhiteSpace(tmpRefundAppointPayment.localPayHistory))
                                {
                                    payDeviceResult = JsonHelper.ToObject<PayDeviceResult>(tmpRefundAppointPayment.localPayHistory);
                                }

                                // These split payments carry no UId or PayMethod, only the ticket
                                // uid, method code, remaining amount and device record.
                                TicketPayment tp = new TicketPayment()
                                {
                                    TicketUId = request.TicketSource.UId,
                                    PayMethodCode = tmpRefundAppointPayment.payMethodCode,
                                    Amount = tmpRefundAppointPayment.remainedAmount,
                                    PayDeviceResult = payDeviceResult
                                };
                                resultList.Add(tp);
                            }
                        }
                    }
                    else
                    {
                        if (!refundPayment.serverRefund)
                        {
                            // The match is by method code only: with several payments of one code
                            // the first wins, and with none the response's code and the request
                            // ticket's uid fill in below.
                            var ticketPayment = request.TicketPaymentsSource?.FirstOrDefault(o => o.PayMethodCode == refundPayment.payMethodCode);
                            var localPayDeviceResult = ticketPayment?.PayDeviceResult;
                            // The device record comes from the response. A record stored on the
                            // ticket payment is used when the response has none.
                            if (!string.IsNullOrWhiteSpace(refundPayment.localPayHistory))
                            {
                                localPayDeviceResult = JsonHelper.ToObject<PayDeviceResult>(refundPayment.localPayHistory);
                            }
                            else
                            {
                                localPayDeviceResult = ticketPayment?.PayDeviceResult;
                            }

                            // Amount is the response's remaining amount, not the original payment
                            // amount, and UId falls back to 0 when no ticket payment matched.
                            TicketPayment tp = new TicketPayment()
                            {
                                UId = ticketPayment?.UId ?? 0,
                                PayMethod = ticketPayment?.PayMethod,
                                TicketUId = ticketPayment?.TicketUId ?? request.TicketSource.UId,
                                PayMethodCode = ticketPayment?.PayMethodCode ?? refundPayment.payMethodCode,
                                Amount = refundPayment.remainedAmount,
                                PayDeviceResult = localPayDeviceResult
                            };
                            resultList.Add(tp);
                        }
                    }
                }
            }

            return resultList;
        }
    }
}
