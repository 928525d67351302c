/*
 * Moves sale tickets between the cloud and the local store. ConvertCloudTicketToLocalTicket turns
 * a cloud ticket into a local ticket plus item and payment lists, marks it as received from the
 * web API and can fill in customer data. SaveCloudTicket chains that conversion with the
 * repository's AddTicket. PullAndSaveRefundTickets downloads a sale's refund tickets through
 * GetRefunTicketsBySellTicket, saves each one and records the sale–return relation only for those
 * saved. The HTTP methods catch exceptions, log them, and fall back to an empty list or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Net.Http.Platform;
using PeltaLin.Infrastructure.Net.Http.Linq;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch;
using QueryTicketDetailRequestModel = PosTouch.QueryTicketDetailRequestModel;
using WebHelper = PosTouch.WebHelper;
using PosTouch.DAL;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 销售小票操作服务
    /// </summary>
    class TicketService
    {
        #region 接收小票

        /// <summary>
        /// 转换接收到云服务器的小票内容
        /// </summary>
        public Ticket ConvertCloudTicketToLocalTicket(TicketAddRequestModel.Ticket cloudTicket, out List<TicketItem> localTicketItems, out List<TicketPayment> localTicketPayments, bool needUpdateCustomerInfoOfTicket = false)
        {
            // The out lists are set first, so a null cloudTicket leaves the caller with empty
            // lists, not null ones.
            localTicketItems = new List<TicketItem>();
            localTicketPayments = new List<TicketPayment>();
            if (cloudTicket == null)
            {
                return null;
            }

            //从小票转换并提取小票从属部分（小票详情，小票支付详情）
            var objTicket = ObjectsContainer.GetObject<ITicketServices>(false).ConvertRequestToTicket(cloudTicket, out localTicketItems, out localTicketPayments);
            if (objTicket != null)
            {
                // IsWebApiFrom = 1 marks the ticket as converted from a cloud ticket.
                objTicket.IsWebApiFrom = 1;
            }

            // The customer is looked up only when asked for, when the cloud ticket has a nonzero
            // customerUid and when conversion produced a ticket. A null customer or one with UId 0
            // leaves the ticket's customer fields unchanged.
            if (needUpdateCustomerInfoOfTicket && cloudTicket.customerUid != 0 && objTicket!=null)
            {
                var customer = ObjectsContainer.GetObject<ICustomerServices>(false).QueryCustomerByUid(cloudTicket.customerUid, 0)?.data;
                if (customer != null && customer.UId != 0)
                {
                    // Stores the whole customer as JSON and also keeps its number in a separate
                    // field.
                    objTicket.Customer = customer.ToJson();
                    objTicket.CustomerNumber = customer.Number;
                }
            }

            return objTicket;
        }

        /// <summary>
        /// 保存小票至本地
        /// </summary>
        public bool SaveLocalTicket(Ticket ticket, IEnumerable<TicketItem> ticketItems, IEnumerable<TicketPayment> ticketPayments)
        {
            if (ticket == null)
            {
                return false;
            }

            // Null item or payment collections are replaced with empty lists before they reach the
            // repository.
            ticketItems = ticketItems ?? new List<TicketItem>();
            ticketPayments = ticketPayments ?? new List<TicketPayment>();

            return ObjectsContainer.GetObject<ITicketRepository>(false).AddTicket(ticket, ticketPayments, ticketItems);
        }

        /// <summary>
        /// 保存云小票
        /// </summary>
        public bool SaveCloudTicket(TicketAddRequestModel.Ticket cloudTicket, bool needUpdateCustomerInfoOfTicket = false)
        {
            var localTicketItems = new List<TicketItem>();
            var localTicketPayments = new List<TicketPayment>();
            var localTicket = ConvertCloudTicketToLocalTicket(cloudTicket, out localTicketItems, out localTicketPayments, needUpdateCustomerInfoOfTicket);
            // Short-circuits: AddTicket is not called when conversion gives null or a ticket with
            // UId 0, and the method returns false.
            return localTicket != null && localTicket.UId != 0 && ObjectsContainer.GetObject<ITicketRepository>(false).AddTicket(localTicket, localTicketPayments, localTicketItems);
        }

        /// <summary>
        /// 销售单会自动关联退货单，但极端情况，如退货单已经开出，但本地没有关联关系，则会导致无法自动生成退货单。所以需要下载处理。
        /// </summary>
        public void PullAndSaveRefundTickets(long ticketUid)
        {
            // A UId of 0 is not a real sale ticket, so nothing is fetched.
            if (ticketUid == 0)
            {
                return;
            }

            //获取退货单详情
            string errMsg;
            // The error message is not used. On failure the list comes back empty, so the loop
            // below does nothing.
            var returnTickets = GetRefunTicketsBySellTicket(ticketUid, out errMsg);
            if (returnTickets != null && returnTickets.Any())
            {
                //保存退货列表
                foreach (var returnTicket in returnTickets)
                {
                    //保存退货单
                    if (SaveCloudTicket(returnTicket, true))
                    {
                        //本地保存销售和退货关系
                        TicketSellReturnRelationService.AddTicketSellReturnRelation(new TicketSellReturnRelation(returnTicket.uid, ticketUid));
                    }
                }
            }
        }

        /// <summary>
        /// 通过销售UID获取退货单
        /// </summary>
        /// <param name="ticketUid">销售单UID</param>
        private List<TicketAddRequestModel.Ticket> GetRefunTicketsBySellTicket(long ticketUid, out string msg)
        {
            // Always returns a list, never null. msg is set for a non-success response, but after
            // an exception it stays empty and the error is only logged.
            msg = "";
            var list = new List<TicketAddRequestModel.Ticket>();
            try
            {
                //发送请求
                var request = new QueryTicketDetailRequestModel()
                {
                    account = SecurityContext.Account.Account,
                    password = SecurityContext.Account.Password,
                    ticketUid = ticketUid
                };
                var url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/ticket/queryRefunTicketsBySellTicket");
                var parms = request.ToJson();
                // Waits up to 30000 ms; a null response becomes an empty string before it is
                // parsed.
                string resultMsg = WebHelper.RequestUrl(url, parms, 30000) ?? string.Empty;
                var result = JsonHelper.ToObject<QueryRefunTicketsBySellTicketResult>(resultMsg);
                if (result != null && result.Status == Status.success)
                {
                    // Missing data or a missing refundTickets list falls back to an empty list.
                    list = result?.data?.refundTickets ?? new List<TicketAddRequestModel.Ticket>();
                }
                else
                {
                    msg = result?.Message ?? LocalizeExtensions.Localize("获取退货单失败！");
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// 获取销售小票答应退货信息
        /// </summary>
        public TicketQueryRefundInfoResultModel GetTicketRefundInfoBySellTicket(long ticketUid, out string msg)
        {
            // Returns the refund info on success and null otherwise, with msg explaining why.
            msg = "";
            try
            {
                //发送请求
                var request = new TicketQueryRefundInfoRequestModel()
                {
                    TicketUid = ticketUid
                };

                // Posts the ticket UId as JSON to ticketQuery/getTicketRefundInfo under the
                // "/orderservice/" context path, waiting up to 30000 ms.
                var result = PeltaLinHttp.UsePeltaLinApi()
                    .SetCustomContextPath("/orderservice/")
                    .SetApiPath("/ticketQuery/getTicketRefundInfo")
                    .HttpPost()
                    .SetTimeout(30000)
                    .SetJsonContent(request)
                    .GetHttpPeltaLinApiResult<PeltaLinApiResult<TicketQueryRefundInfoResultModel>>();
                if (result.Status == PeltaLinApiResponseStatus.Success)
                {
                    return result.Data;
                }
                else
                {
                    // Uses the server's message, or a localized default when that message is
                    // empty.
                    msg = result.GetMessage();
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = LocalizeExtensions.Localize("获取退货信息失败！");
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(ex.ToString());
                // The exception text is appended to a fixed prefix that is not passed through
                // Localize.
                msg = "获取退货信息失败：" + ex.Message;
            }
            return null;

        }

        #endregion
    }
}
