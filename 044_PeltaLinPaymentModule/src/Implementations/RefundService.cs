/*
 * Sends refund-as-possible requests to the third-party payment service and records the outcome on
 * local payment objects. BackgroundRefundAsPossible works on abnormal ticket payments of a single
 * ticket and writes state and remarks onto them. BatchRefundAsPossible works on refundable
 * payments of a ticket given by serial number and sets their pay status. Both return false only
 * for a timeout or web server error, or, in the batch case, a response that matches no payment.
 * Other outcomes, including remote failures, return true with details in message or on the
 * payments.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace PeltaLin.PaymentModule.Implementations
{
    internal class RefundService
    {
        public RefundService()
            : base()
        {
        }

        public bool BackgroundRefundAsPossible(AbnormalTicketPayment abnormalTicketPayment, out string message)
        {
            if (abnormalTicketPayment == null)
            {
                throw new ArgumentException();
            }

            // Wraps the single payment so both overloads share one code path.
            return BackgroundRefundAsPossible(new List<AbnormalTicketPayment> { abnormalTicketPayment }, out message);
        }

        public bool BackgroundRefundAsPossible(IEnumerable<AbnormalTicketPayment> abnormalTicketPayments, out string message)
        {
            if (abnormalTicketPayments == null || !abnormalTicketPayments.Any())
            {
                throw new ArgumentException();
            }

            // All payments must belong to one ticket, because a single serial number is fetched
            // and sent for all of them.
            if (abnormalTicketPayments.GroupBy(o => o.TicketUid).Count() > 1)
            {
                throw new InvalidOperationException();
            }

            var sn = string.Empty;
            var now = DateTime.Now;

            var multiPaymentInfos = new List<RefundAsPossibleRequestModel.PaymentInfo>();
            foreach (var o in abnormalTicketPayments)
            {
                if (o.TicketUid == default(long))
                {
                    throw new ArgumentException();
                }

                // The serial number is read from the ticket repository only once, for the first
                // payment.
                if (string.IsNullOrEmpty(sn))
                {
                    var repo = ObjectsContainer.GetObject<ITicketRepository>(false);

                    sn = repo.GetByTicketUid(o.TicketUid).Sn;
                }

                // A missing PayMethodCode is sent as 0.
                multiPaymentInfos.Add(new RefundAsPossibleRequestModel.PaymentInfo
                {
                    sn = sn,
                    paymentId = o.PaymentId.ToString(),
                    localOrderNo = o.LocalOrderNo,
                    payMethodCode = o.PayMethodCode ?? default(int),
                });

                // The retry time is stamped on every payment before the call, so it is recorded
                // even when the call then returns false.
                o.LastRetryTime = now;
            }

            var thirdPayService = new ThirdPayServices();
            var multiResponse = new List<RefundAsPossibleResponseModel>();
            if (thirdPayService.RefundAsPossible(new RefundAsPossibleRequestModel { multiRequestList = multiPaymentInfos }, 6000, out multiResponse, out message))
            {
                foreach (var abnormalTicketPayment in abnormalTicketPayments)
                {
                    abnormalTicketPayment.AbnormalState = -12;
                    // Each payment takes the first response with its pay method code. A payment
                    // with no matching response keeps its old remark but still gets state -12.
                    var response = multiResponse.FirstOrDefault(o => o.payMethodCode == abnormalTicketPayment.PayMethodCode);
                    if (response != null)
                    {
                        if (response.Status == ResponseStatus.Success)
                        {
                            abnormalTicketPayment.Remark = "[退款] 后台退款成功。".Localize("PeltaLin.PaymentModule");
                        }
                        else
                        {
                            abnormalTicketPayment.Remark = string.Format("[退款] 后台退款失败！（{0}）".Localize("PeltaLin.PaymentModule"), response.GetMessage());
                        }
                    }
                }
                return true;
            }
            else
            {
                if (PredefinedErrors.IsTimeOut(message) || PredefinedErrors.IsWebServerError(message))
                {
                    // Timeouts and web server errors leave AbnormalState and Remark unchanged, so
                    // the payments can be tried again.
                    return false;
                }
                else
                {
                    // Any other failure is final: every payment gets state -12 and the failure
                    // text, with a fallback text when the service returned none.
                    message = string.IsNullOrWhiteSpace(message) ? "退款接口error！".Localize("PeltaLin.PaymentModule") : message;
                    foreach (var abnormalTicketPayment in abnormalTicketPayments)
                    {
                        abnormalTicketPayment.AbnormalState = -12;
                        abnormalTicketPayment.Remark = string.Format("[退款] 后台退款失败！（{0}）".Localize("PeltaLin.PaymentModule"), message);
                    }
                    return true;
                }
            }
        }

        public bool BatchRefundAsPossible(string ticketSn, IEnumerable<IBatchRefundable> batchRefundablePayments, out string message)
        {
            message = string.Empty;
            if (batchRefundablePayments == null)
            {
                // Null or empty input counts as done, with an empty message.
                return true;
            }
            if (!batchRefundablePayments.Any())
            {
                return true;
            }

            var orderPayments = new List<OrderPayment>();
            foreach (var payment in batchRefundablePayments)
            {
                var orderPayment = payment.GetOrderPayment();
                // Payments without an order payment or without a pay action have nothing to refund
                // remotely, so they are marked Refunded locally.
                if (orderPayment != null && payment.HasPayAction)
                {
                    orderPayments.Add(orderPayment);
                }
                else
                {
                    payment.SetPayStatus(PayStatus.Refunded);
                }
            }
            if (!orderPayments.Any())
            {
                return true;
            }

            var multiPaymentInfos = new List<RefundAsPossibleRequestModel.PaymentInfo>();
            foreach (var o in orderPayments)
            {
                multiPaymentInfos.Add(new RefundAsPossibleRequestModel.PaymentInfo
                {
                    sn = ticketSn,
                    paymentId = o.PaymentId.ToString(),
                    localOrderNo = o.LocalOrderNo,
                    payMethodCode = o.PaymentCode,
                });
            }

            var thirdPayService = new ThirdPayServices();
            var multiResponse = new List<RefundAsPossibleResponseModel>();
            if (thirdPayService.RefundAsPossible(new RefundAsPossibleRequestModel { multiRequestList = multiPaymentInfos }, 6000, out multiResponse, out message))
            {
                var failMessage = new StringBuilder();
                // Responses are matched by PaymentCode against the whole input, not only against
                // the payments that were sent.
                foreach (var item in multiResponse)
                {
                    var payment = batchRefundablePayments.FirstOrDefault(o =>
                    {
                        // 应该通过付款类型来判断是同一个交易
                        return o.PaymentCode == item.payMethodCode;
                    });
                    if (payment != null)
                    {
                        if (item.Status == ResponseStatus.Success)
                        {
                            payment.SetPayStatus(PayStatus.Refunded);
                        }
                        else
                        {
                            payment.SetPayStatus(PayStatus.Error);

                            failMessage.AppendLine($"{(payment as IPayment)?.PaymentName ?? string.Empty}({item.payMethodCode})：{item.GetMessage()}");
                        }
                    }
                    else
                    {
                        // A response that matches no payment stops processing, and statuses
                        // already set from earlier responses remain.
                        message = "接口数据错误！".Localize("PeltaLin.PaymentModule");
                        return false;
                    }
                }

                // On success the message lists only the failed refunds, one per line, and is empty
                // when all succeed.
                message = failMessage.ToString();
                return true;
            }
            else
            {
                if (PredefinedErrors.IsTimeOut(message) || PredefinedErrors.IsWebServerError(message))
                {
                    // Every payment in the input is set to Timeout, including those already marked
                    // Refunded locally above.
                    batchRefundablePayments.ForEach(o => o.SetPayStatus(PayStatus.Timeout));
                    return false;
                }
                else
                {
                    // Every payment in the input, including those marked Refunded locally above,
                    // is set to Error, and true is returned because the failure is final.
                    batchRefundablePayments.ForEach(o => o.SetPayStatus(PayStatus.Error));

                    message = string.IsNullOrWhiteSpace(message) ? "批量退款失败！".Localize("PeltaLin.PaymentModule") : message;
                    return true;
                }
            }
        }
    }
}
