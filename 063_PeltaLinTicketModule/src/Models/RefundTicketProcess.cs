/*
 * Handles the step shared by refund processes once the server has created a return ticket. It
 * fetches that ticket by serial number and converts it into local ticket, item and payment
 * records. It fills gaps from the original sale, attaches customer and product objects, stores the
 * ticket and links it to the sale. PullTicket returns true only when both the save and the link
 * succeed; every other path returns false. When the online fetch times out, it records an abnormal
 * return entry tagged by refund mode and, if that entry saves, queues a background pull for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.vo;
using Newtonsoft.Json;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// Base for refund processes; the source ticket, items and payments come through TicketProcess,
    /// and subclasses supply the logging.
    /// </summary>
    abstract class RefundTicketProcess : TicketProcess
    {
        public RefundTicketProcess(Ticket ticketSource, IEnumerable<TicketItem> ticketItemsSource, IEnumerable<TicketPayment> ticketPaymentsSource) : base(ticketSource, ticketItemsSource, ticketPaymentsSource)
        {
        }

        /// <summary>
        /// On success, request.Ticket, TicketItems and Payments hold the stored return ticket, so
        /// callers can read it from request afterwards. message carries the failure text, or
        /// whatever the fetch call left in it.
        /// </summary>
        protected bool PullTicket(TicketRefundServiceRequestModel request, string newTicketSn, out string message)
        {
            message = string.Empty;
            var repository = ObjectsContainer.GetObject<ITicketRepository>();
            var customerService = ObjectsContainer.GetObject<ICustomerServices>();
            TicketAddRequestModel.Ticket result = null;
            bool isTimeout = false;
            // The query asks for item uids; isTimeout and message come back from this call and
            // drive the fallback below the if block when it fails.
            if (customerService.GetTicketItemHistory(new QueryTicketDetailRequestModel(Cashier.Current.UserId, newTicketSn)
            {
                requireItemUid = true,
            }, out result, out isTimeout, out message))
            {
                // A successful call with a null result means the ticket was not found; that path
                // only logs and returns false, without the timeout fallback.
                if (result != null)
                {
                    var service = ObjectsContainer.GetObject<ITicketServices>();
                    List<TicketItem> ticketItems = null;
                    List<TicketPayment> ticketPayments = null;
                    Ticket ticket = service.ConvertRequestToTicket(result, out ticketItems, out ticketPayments);
                    if (ticket == null)
                    {
                        WriteInfoLog($"转成本地ticket失败：{result.uid}");
                        return false;
                    }
                    // Gaps in the pulled ticket are filled from the original sale only when a
                    // source ticket is present.
                    if (this.TicketSource != null)
                    {
                        // Business totals are copied only when the pulled value is missing and the
                        // source total is non-zero; e.g. a pulled null with a source of 120
                        // becomes 120, while a source of 0 leaves it null.
                        if (!ticket.totalBusiMoney.HasValue
                            && this.TicketSource.totalBusiMoney != 0)
                        {
                            ticket.totalBusiMoney = this.TicketSource.totalBusiMoney;
                            ticket.totalBusiDiscountMoney = this.TicketSource.totalBusiDiscountMoney;
                        }

                        if (this.TicketPaymentsSource != null
                            && this.TicketPaymentsSource.Any()
                            && ticketPayments != null
                            && ticketPayments.Any())
                        {
                            foreach (var payment in ticketPayments)
                            {
                                // 如果未拉取到方式的收款，则进行填充为珠宝后台返回的收款方式的收款金额 这样是为了方式都为0的时候，我们能够插入对应的退款方式
                                // 这个依赖了前提：我们假设退款方式只能退之前支付过的方式
                                if (!payment.BusiReceivedAmount.HasValue)
                                {
                                    // Takes the first source payment with the same PayMethodCode;
                                    // with no match the amount stays null.
                                    payment.BusiReceivedAmount =
                                        this.TicketPaymentsSource.FirstOrDefault(o => o.PayMethodCode == payment.PayMethodCode)?.BusiReceivedAmount;
                                }
                            }
                        }
                    }


                    // A zero customerUid means no customer. Otherwise the customer is stored as
                    // JSON, number and object, and skipped if the lookup yields nothing or a zero
                    // UId.
                    if (result.customerUid != 0)
                    {
                        if (ticket != null)
                        {
                            var customer = ObjectsContainer.GetObject<ICustomerServices>().QueryCustomerByUid(result.customerUid, 0)?.data;
                            if (customer != null && customer.UId != 0)
                            {
                                ticket.Customer = JsonHelper.ToJson(customer);
                                ticket.CustomerNumber = customer.Number;
                                ticket.SdkCustomer = customer;
                            }
                        }
                    }


                    foreach (var ticketItem in ticketItems)
                    {
                        if (ticketItem.ProductUId != 0)
                        {
                            // Items with ProductUId 0 get no product object.
                            var pro = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(ticketItem.ProductUId);
                            ticketItem.SdkProduct = pro;
                        }
                    }

                    request.Ticket = ticket;
                    request.TicketItems = ticketItems;
                    request.Payments = ticketPayments;
                    // Saving comes after all enrichment, so the stored ticket carries the
                    // customer, products and filled payment amounts.
                    if (!repository.AddTicket(request, out _))
                    {
                        message = string.Format("保存退货单失败：{0}".Localize(), ticket.UId);// "保存退货单失败：{0}"
                        WriteInfoLog($"保存退货单失败：{ticket.UId}");
                        return false;
                    }

                    WriteInfoLog($"保存退货单成功：{ticket.UId}");
                    // The return is linked to request.TicketSource; a failed link returns false
                    // even though the ticket is already saved.
                    if (!repository.AddTicketSellReturnRelation(ticket.UId, request.TicketSource.UId, true))
                    {
                        message = string.Format("关联退货单失败：{0}，{1}".Localize(), ticket.UId, request.TicketSource.UId);// "关联退货单失败：{0}，{1}"
                        WriteInfoLog($"关联退货单失败：{ticket.UId}，{request.TicketSource.UId}");
                        return false;
                    }

                    return true;
                }
                else
                {
                    WriteInfoLog($"退货失败，未查询到单据：{newTicketSn}");
                    return false;
                }
            }

            // Reached only when the fetch call itself fails; a blank message gets a default text
            // naming the serial number.
            message = string.IsNullOrWhiteSpace(message) ? string.Format("从线上查询单据失败：{0}".Localize(), newTicketSn): // "从线上查询单据失败：{0}"
                message;
            if (isTimeout)
            {
                WriteInfoLog($"从线上拉取单据超时：{newTicketSn}（{message}）");
                var record = new AbnormalReturnTicketInfo
                {
                    SourceTicketUid = request.TicketSource.UId,
                    TicketSn = newTicketSn,
                };

                // The abnormal state follows the refund mode: Normal marks a partial return and
                // Void a void return. Any other mode throws before anything is saved.
                if (request.Mode == TicketRefundServiceMode.Normal)
                {
                    record.AbnormalState = AbnormalReturnTicketInfo.AbnormalStates.PartReturnTicket;
                }
                else if (request.Mode == TicketRefundServiceMode.Void)
                {
                    record.AbnormalState = AbnormalReturnTicketInfo.AbnormalStates.VoidReturnTicket;
                }
                else
                {
                    throw new Exception();
                }

                // The background pull is queued only if the record was saved; either way the
                // method returns false.
                if (repository.SaveAbnormalReturnTicketInfos(new List<AbnormalReturnTicketInfo>
                {
                    record
                }))
                {
                    BackgroundTasks.EnqueuePullTicket(record);
                }

                WriteInfoLog($"由后台继续拉取单据：{newTicketSn}");
            }

            return false;
        }

        /// <summary>
        /// Each subclass decides how its log lines are tagged and written.
        /// </summary>
        protected abstract void WriteInfoLog(string message);
    }
}
