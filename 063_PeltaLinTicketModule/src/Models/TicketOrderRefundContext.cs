/*
 * Holds one whole-ticket refund: the request, the payments the client must still refund itself,
 * and a payment remark that callers extend through AppendPaymentRemark. The payment list is built
 * once in the constructor from the validation response. Each refund entry not already refunded by
 * the server becomes a new TicketPayment with the remaining amount, matched back to the original
 * ticket payment by code. Entries with the special prepaid card code instead expand into every
 * appoint payment not yet server-refunded. Both constructor arguments are required, and null
 * throws ArgumentNullException.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 整单退货上下文
    /// </summary>
    public class TicketOrderRefundContext
    {
        /// <summary>
        /// 需特殊处理的预付卡支付方式编码
        /// </summary>
        private const int AppointPrepaidCardPayMethodCode = 54;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="request">退货服务请求</param>
        /// <param name="validateTicketResponseModel">退货验证结果</param>
        /// <exception cref="ArgumentNullException"></exception>
        internal TicketOrderRefundContext(TicketRefundServiceRequestModel request, ValidateTicketResponseModel validateTicketResponseModel)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (validateTicketResponseModel == null)
            {
                throw new ArgumentNullException(nameof(validateTicketResponseModel));
            }

            Request = request;

            // Computed once here and never rebuilt, since the property has no setter.
            NeedClentRefundPayments = this.GetNeedClentRefundPayments(request, validateTicketResponseModel);
        }

        /// <summary>
        /// 退货服务请求
        /// </summary>
        public TicketRefundServiceRequestModel Request { get; }

        /// <summary>
        /// 需要调起客户端退的支付
        /// </summary>
        public IEnumerable<TicketPayment> NeedClentRefundPayments { get; }


        /// <summary>
        /// 支付方式备注
        /// </summary>
        public string PaymentRemark { get; private set; }


        /// <summary>
        /// 拼入支付方式备注
        /// </summary>
        /// <param name="remark">拼入的支付方式备注</param>
        public void AppendPaymentRemark(string remark)
        {
            if (string.IsNullOrWhiteSpace(remark))
            {
                return;
            }


            // An empty remark is replaced outright. Otherwise the new remark is joined with a
            // full-width semicolon, and Distinct drops it only when it equals the whole current
            // remark: "A" then "A" stays "A", but "A；B" then "A" becomes "A；B；A".
            if (string.IsNullOrWhiteSpace(this.PaymentRemark))
            {
                this.PaymentRemark = remark;
            }
            else
            {
                this.PaymentRemark = string.Join("；", new string[] { this.PaymentRemark, remark }.Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToArray());
            }
        }


        /// <summary>
        /// 获取需要调起客户端退款的支付
        /// </summary>
        /// <param name="request">退货服务请求</param>
        /// <param name="validateTicketResponseModel">退货验证结果</param>
        /// <returns>需要调起客户端退的支付</returns>
        /// <exception cref="ArgumentNullException"></exception>
        private IEnumerable<TicketPayment> GetNeedClentRefundPayments(TicketRefundServiceRequestModel request, ValidateTicketResponseModel validateTicketResponseModel)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (validateTicketResponseModel == null)
            {
                throw new ArgumentNullException(nameof(validateTicketResponseModel));
            }

            var result = new List<TicketPayment>();
            // Missing refund info or refund payments yields an empty list, not null.
            var refundPayments = validateTicketResponseModel.refundInfos?.refundPayments?.ToList();
            if (refundPayments?.Any() == true)
            {
                foreach (var refundPayment in refundPayments)
                {
                    // 特殊处理预付卡
                    if (refundPayment.payMethodCode == AppointPrepaidCardPayMethodCode)
                    {
                        // For the special code, the entry's own amount is not used. Each appoint
                        // payment with serverRefund false is added instead, so one entry can yield
                        // several payments, or none when all are server-refunded.
                        var restoredPrepaidCardPayments = validateTicketResponseModel?.refundInfos?.RefundAppointPayments?.Where(o => o.serverRefund == false)?.ToList();
                        if (restoredPrepaidCardPayments?.Any() == true)
                        {
                            foreach (var refundAppointPayment in restoredPrepaidCardPayments)
                            {
                                PayDeviceResult payDeviceResult = null;
                                if (!string.IsNullOrWhiteSpace(refundAppointPayment.localPayHistory))
                                {
                                    // The stored local pay history is parsed as JSON into the
                                    // device result; blank history leaves it null.
                                    payDeviceResult = Core.Json.JsonHelper.ToObject<PayDeviceResult>(refundAppointPayment.localPayHistory);
                                }
                                // Only the ticket UId, code, remaining amount and device result
                                // are set here; UId and PayMethod are not assigned.
                                var payment = new TicketPayment()
                                {
                                    TicketUId = request.TicketSource.UId,
                                    PayMethodCode = refundAppointPayment.payMethodCode,
                                    Amount = refundAppointPayment.remainedAmount,
                                    PayDeviceResult = payDeviceResult
                                };
                                result.Add(payment);
                            }
                        }
                    }
                    else
                    {
                        // 跳过服务端已退
                        if (refundPayment.serverRefund == false)
                        {
                            // The first source payment with the same code is taken, so two source
                            // payments sharing a code both map to the first one's UId and name.
                            var ticketPayment = request.TicketSourcePayments?.FirstOrDefault(o => o.PayMethodCode == refundPayment.payMethodCode);

                            PayDeviceResult payDeviceResult = ticketPayment?.PayDeviceResult;
                            // The local pay history wins; when it is blank the device result
                            // of the original ticket payment is used.
                            if (!string.IsNullOrWhiteSpace(refundPayment.localPayHistory))
                            {
                                payDeviceResult = Core.Json.JsonHelper
                                    .ToObject<PayDeviceResult>(refundPayment.localPayHistory);
                            }
                            else
                            {
                                payDeviceResult = ticketPayment?.PayDeviceResult;
                            }

                            // The amount always comes from the refund entry. The other fields fall
                            // back to the source ticket's UId, the entry's code, or 0 when no
                            // source payment matched.
                            var payment = new TicketPayment()
                            {
                                UId = ticketPayment?.UId ?? 0,
                                PayMethod = ticketPayment?.PayMethod,
                                TicketUId = ticketPayment?.TicketUId ?? request.TicketSource.UId,
                                PayMethodCode = ticketPayment?.PayMethodCode ?? refundPayment.payMethodCode,
                                Amount = refundPayment.remainedAmount,
                                PayDeviceResult = payDeviceResult
                            };
                            result.Add(payment);
                        }
                    }
                }
            }

            return result;
        }
    }

}
