/*
 * Carries the KDS and till calls for web and delivery orders to the back end. The rest of
 * IProductOrderServices is kept as members that throw NotSupportedException. Each working call
 * builds a request model and sends it through one of three IBaseServices helpers:
 * DoStoreApiRequest, DoJavaApiRequest or DoOrderApiRequest. All except the two order-source switch
 * calls pass 30 * 1000 as the last argument. GetOrderPlatform, GetWaiMaiCode,
 * CheckIsSpecialOrderForDQ and GetPlatformDisplaySetting send no request and use only the data
 * given. No state is kept between calls.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The web (product) order services as the KDS maps them (new ProductOrderServices()); held in
    /// no part. Written are the two calls the KDS makes when a called number is scanned: the
    /// meal-ready notice to the customer's official account and the meal-complete notice to a
    /// delivery platform. Both go to the store server through IBaseServices' request helpers and
    /// are true only on a Success reply; msg carries the server's message. The web shop status window's
    /// two calls (QueryStorewebsite, SetProductOrderStatus) are written the same way, and so are the
    /// members the built PosTouch/host printing code calls (GetOrderPlatform, GetWaiMaiCode) and the ticket
    /// module's DQ refund check (CheckIsSpecialOrderForDQ). The other
    /// members have no built caller and are not written.
    /// </summary>
    public class ProductOrderServices : IProductOrderServices
    {
        public bool MealNotice(MealNoticeRequestModel mealNoticeRequest, out string msg)
        {
            // Only MealNotice uses DoStoreApiRequest. There is no try/catch, so a request
            // exception reaches the caller. msg is the reply's message whether or not the call
            // succeeded.
            var result = this.DoStoreApiRequest<MealNoticeRequestModel, ApiResult>(RemoteServicePaths.Mealnotice, mealNoticeRequest, 30 * 1000);
            msg = result.GetMessage();
            return result.Status == ResponseStatus.Success;
        }

        public bool PreparationMealComplete(ProductOrderStateChangeRequestModel requestModel, out string msg)
        {
            // Same pattern through DoJavaApiRequest: success is read only from Status, and msg
            // carries the reply's text on success too.
            var result = this.DoJavaApiRequest<ProductOrderStateChangeRequestModel, ApiResult>(RemoteServicePaths.PreparationMealComplete, requestModel, 30 * 1000);
            msg = result.GetMessage();
            return result.Status == ResponseStatus.Success;
        }

        /// <summary>查询网店状态（RemoteServicePaths.QueryProductOrderStatus）；读取失败时返回 null。</summary>
        public Storewebsite QueryStorewebsite()
        {
            try
            {
                // Sent with no request model, only the path.
                var result = this.DoJavaApiRequest<StorewebsiteResult>(RemoteServicePaths.QueryProductOrderStatus, 30 * 1000);
                // A Success reply returns its data unchecked, so null can come back on success as
                // well as on failure.
                if (result.Status == ResponseStatus.Success) return result.data;
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("QueryStorewebsite:" + result.GetMessage());
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("QueryStorewebsite:查询网店状态出错", ex);
            }
            return null;
        }

        /// <summary>设置网店开关状态（RemoteServicePaths.SetProductOrderStatus）：1 开，0 关。</summary>
        public bool SetProductOrderStatus(int status, out string msg)
        {
            // The status int goes to the server as given; nothing here holds it to 1 or 0.
            var result = this.DoJavaApiRequest<UpdateStoreWebSiteStatusRequestModel, ApiResult>(RemoteServicePaths.SetProductOrderStatus, new UpdateStoreWebSiteStatusRequestModel() { status = status }, 30 * 1000);
            msg = result.GetMessage();
            return result.Status == ResponseStatus.Success;
        }

        public bool StockFlowReturn(StockFlowReturnRequest request, out string msg)
        {
            // Every call throws NotSupportedException, so a caller fails at run time instead of
            // getting a default value. The same holds for each member below whose body is a throw.
            throw new NotSupportedException("StockFlowReturn: not written (the KDS does not call it)");
        }

        public QueryPreSaleOrderResponseDTO QueryPreSaleOrder(string orderNo,out string msg)
        {
            throw new NotSupportedException("QueryPreSaleOrder: not written (the KDS does not call it)");
        }

        public string GetAddressInfo(SocketOrder order)
        {
            throw new NotSupportedException("GetAddressInfo: not written (the KDS does not call it)");
        }

        /// <summary>查询外卖订单的基本信息（订单服务 RemoteServicePaths.QueryProductOrderInfoForClient）；失败时 msg 为原因。</summary>
        public bool QueryProductOrderInfoForClient(string orderNo, out SocketOrderInfo socketOrderInfo, out string msg, string actionType = "")
        {
            socketOrderInfo = null;
            msg = string.Empty;
            try
            {
                // This method and OrderReceived use DoOrderApiRequest. orderNo and actionType are
                // sent as given, including the empty default actionType.
                var result = this.DoOrderApiRequest<QueryProductOrderInfoRequestModel, QueryProductOrderInfoResponseModel>(RemoteServicePaths.QueryProductOrderInfoForClient,
                    new QueryProductOrderInfoRequestModel() { orderNo = orderNo, actionType = actionType }, 30 * 1000);
                // A missing reply gets a fixed localized message. A non-success reply, checked
                // next, takes its message from the server.
                if (result == null)
                {
                    msg = "查询网单信息失败，返回数据异常！".Localize();
                    return false;
                }
                if (result.Status != ResponseStatus.Success)
                {
                    msg = result.GetMessage();
                    return false;
                }
                // socketOrderInfo stays null on every failure path. On success it is whatever
                // result the reply holds, possibly null.
                socketOrderInfo = result.result;
                return true;
            }
            catch (Exception ex)
            {
                // Unlike MealNotice and NotifyPickUp, exceptions are caught and logged here, so
                // this method always answers with a bool.
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("QueryProductOrderInfoForClient:查询网单信息出错", ex);
                return false;
            }
        }

        /// <summary>出餐打包完成提醒自提顾客（RemoteServicePaths.NotifyPickUp）；失败时 msg 为原因。</summary>
        public bool NotifyPickUp(List<long> orderIds, out string msg)
        {
            // orderIds goes into productOrderIds unchanged; a null or empty list is not caught
            // before sending.
            var result = this.DoJavaApiRequest<NotifyPickUpRequestModel, ApiResult>(RemoteServicePaths.NotifyPickUp, new NotifyPickUpRequestModel() { productOrderIds = orderIds }, 30 * 1000);
            msg = result.GetMessage();
            return result.Status == ResponseStatus.Success;
        }

        public SocketOrderAdditionalInfo GetSocketOrderAdditionalInfo(string orderNo, out string msg)
        {
            throw new NotSupportedException("GetSocketOrderAdditionalInfo: not written (the KDS does not call it)");
        }

        /// <summary>
        /// 外卖出餐一维码（小票模板的"外卖出餐一维码"/"美团订单一维码"）：平台的外卖单号 orderSourceSn
        /// （WebOrderReceiveTemp 把它印作"外卖单号"）；没有订单或没有外卖单号时为空串，模板便去掉这一行。
        /// </summary>
        public string GetWaiMaiCode(SocketOrder socketOrder)
        {
            // A null order and a null or empty orderSourceSn both give string.Empty, so this never
            // returns null.
            if (socketOrder == null || string.IsNullOrEmpty(socketOrder.orderSourceSn))
            {
                return string.Empty;
            }
            return socketOrder.orderSourceSn;
        }

        /// <summary>收银机接受订单（订单服务 RemoteServicePaths.OrderReceived）；state 为服务端回的订单状态，失败时 msg 为原因。</summary>
        public bool OrderReceived(string orderNo, out string state, out string msg)
        {
            state = string.Empty;
            msg = string.Empty;
            try
            {
                var result = this.DoOrderApiRequest<OrderServiceRequestModel, OrderServiceResponseModel>(RemoteServicePaths.OrderReceived,
                    new OrderServiceRequestModel() { orderNo = orderNo }, 30 * 1000);
                if (result == null)
                {
                    msg = "接单失败，返回数据异常！".Localize();
                    return false;
                }
                // state is read before the status check. Example: a reply that is not Success but
                // carries result.State returns false with state set to that value and msg set to
                // the server's message.
                if (result.result != null)
                {
                    state = result.result.State;
                }
                if (result.Status != ResponseStatus.Success)
                {
                    msg = result.GetMessage();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("OrderReceived:接单出错", ex);
                return false;
            }
        }

        /// <summary>
        /// The lifecycle steps after receiving (prepare, cancel, reverse, complete) all throw; of
        /// the order steps, only OrderReceived sends a request.
        /// </summary>
        public bool PrepareOrder(string orderNo, out string msg)
        {
            throw new NotSupportedException("PrepareOrder: not written (the KDS does not call it)");
        }

        public bool OrderCancel(string orderNo, out string msg)
        {
            throw new NotSupportedException("OrderCancel: not written (the KDS does not call it)");
        }

        public bool OrderReverse(string orderNo, out string msg)
        {
            throw new NotSupportedException("OrderReverse: not written (the KDS does not call it)");
        }

        public bool OrderComplete(string orderNo, out string msg)
        {
            throw new NotSupportedException("OrderComplete: not written (the KDS does not call it)");
        }

        public bool KitchenCompleteNnotice(MealNoticeRequestModel orderKitchenCompleteNnoticeRequestModel, out string msg)
        {
            throw new NotSupportedException("KitchenCompleteNnotice: not written (the KDS does not call it)");
        }

        public bool StatusLog(StatusLogRequestModel statusLogRequestModel, out IEnumerable<string> orderNos, out string msg)
        {
            throw new NotSupportedException("StatusLog: not written (the KDS does not call it)");
        }

        public bool GetOrderRefundingQuantity(out int quantity, out string msg)
        {
            throw new NotSupportedException("GetOrderRefundingQuantity: not written (the KDS does not call it)");
        }

        public bool MealCompleteByCode(string code, out MealCompleteByCodeResDTO mealCompleteByCodeResDTO, out string msg)
        {
            throw new NotSupportedException("MealCompleteByCode: not written (the KDS does not call it)");
        }

        public bool CheckAutoWork(SocketOrder order, string workType)
        {
            throw new NotSupportedException("CheckAutoWork: not written (the KDS does not call it)");
        }

        public bool CheckNoticeTime(SocketOrder order)
        {
            throw new NotSupportedException("CheckNoticeTime: not written (the KDS does not call it)");
        }

        public bool IsAutoDelivery(SocketOrder order)
        {
            throw new NotSupportedException("IsAutoDelivery: not written (the KDS does not call it)");
        }

        public bool IsDelivery(SocketOrder order)
        {
            throw new NotSupportedException("IsDelivery: not written (the KDS does not call it)");
        }

        public bool LogisticsOrder_QueryOrderDetail(QueryLogisticsOrderDistributionInfoRequestModel requestModel, out LogisticsOrderDto logisticsOrderDto, out string msg)
        {
            throw new NotSupportedException("LogisticsOrder_QueryOrderDetail: not written (the KDS does not call it)");
        }

        /// <summary>
        /// 单据是否含礼品卡/储值特殊商品 (the DQ edition's refund and reversal conditions): no part names
        /// the server's check nor marks such goods, so an order with goods is answered as special (the
        /// conditions refuse with their message) and the refusal is logged.
        /// </summary>
        public bool CheckIsSpecialOrderForDQ(IEnumerable<long> productUids)
        {
            // Null or empty input is answered false, with no log.
            if (productUids == null || !productUids.Any())
            {
                return false;
            }
            // Any non-empty input, even a single product uid, is answered true and logs this line
            // on every call.
            LoggerFactory.GetLogger().ErrorAsync("CheckIsSpecialOrderForDQ:特殊商品校验服务不可用");
            return true;
        }

        /// <summary>
        /// Log and Debug also throw, so calling them ends in NotSupportedException and nothing is
        /// written.
        /// </summary>
        public void Log(long orderId, string msg, string orderNo="")
        {
            throw new NotSupportedException("Log: not written (the KDS does not call it)");
        }

        public void Debug(long orderId, string msg, string orderNo = "")
        {
            throw new NotSupportedException("Debug: not written (the KDS does not call it)");
        }

        public void CheckPackingItems(SocketOrder sOrder, List<TicketItem> ticketItems, long ticketUId, DateTime dt)
        {
            throw new NotSupportedException("CheckPackingItems: not written (the KDS does not call it)");
        }

        /// <summary>
        /// 外卖订单的平台名称（TemplateFieldDataManager.GetOrderPlatform 为小票取"订单来源"/"外卖平台"）。
        /// 翱象订单按 SocketOrder.GetOrderSource 取其子平台（SourceType 90-93），子平台不明时按翱象本身。
        /// 没有订单时为空串。
        /// </summary>
        public string GetOrderPlatform(SocketOrder socketOrder)
        {
            if (socketOrder == null)
            {
                return string.Empty;
            }
            // The order's GetOrderSource result wins; only when it is null or empty is the raw
            // OrderSource used. Example: an empty GetOrderSource with OrderSource ELEME_WAIMAI
            // gives 饿了么.
            var orderSource = socketOrder.GetOrderSource();
            if (string.IsNullOrEmpty(orderSource))
            {
                orderSource = socketOrder.OrderSource;
            }
            // The string overload below does the mapping, so both overloads agree for the same
            // source code.
            return GetOrderPlatform(orderSource);
        }

        /// <summary>
        /// 订单来源对应的平台名称：美团、饿了么、抖音、京东秒送、抖音小时达与 TemplateFieldDataManager.GetOrderPlatform_DQ
        /// 同名；百度外卖、饿百、翱象取厨房单的名称（TicketManagerBase.ConvertKitchenOrderTypeForNormalTicket）。
        /// 自营（小程序等）或未知来源为空串，调用处据此印"自营网单"。
        /// </summary>
        public string GetOrderPlatform(string orderSource)
        {
            // Matching is exact and case-sensitive. Null, lower case or any other code falls to
            // default and gives string.Empty: meituan_waimai gives an empty string, while
            // MEITUAN_WAIMAI gives 美团.
            switch (orderSource)
            {
                case "MEITUAN_WAIMAI":
                    return "美团";
                case "ELEME_WAIMAI":
                    return "饿了么";
                case "OBBEVAN_WAIMAI":
                    return "抖音";
                case "JDDJ_MIAOSONG": //京东秒送订单
                    return "京东秒送";
                case "OBBEVAN_HOUR":
                    return "抖音小时达";
                case "BAIDU_WAIMAI":
                    return "百度外卖";
                case "ELEBE_WAIMAI":
                    return "饿百";
                case "AOXIANG":
                    return "翱象";
                default:
                    return string.Empty;
            }
        }

        public bool IsPlatformOrder(SocketOrder socketOrder)
        {
            throw new NotSupportedException("IsPlatformOrder: not written (the KDS does not call it)");
        }

        public void SetWebOrderPOIRecevie(Ticket ticket, SocketOrder socketOrder)
        {
            throw new NotSupportedException("SetWebOrderPOIRecevie: not written (the KDS does not call it)");
        }

        /// <summary>
        /// The server's display switches per platform: no part names their server path, so no
        /// platform is switched on (the platform screen then lists only what it always lists).
        /// </summary>
        public PlatformDisplaySetting GetPlatformDisplaySetting()
        {
            // A new default instance on each call; nothing is requested or cached.
            return new PlatformDisplaySetting();
        }

        public string GetPaymenthod(SocketOrder so)
        {
            throw new NotSupportedException("GetPaymenthod: not written (the KDS does not call it)");
        }

        public bool OrderDeliveryDowngradeAudit(OrderDeliveryDowngradeRequestModel requestModel, out string msg)
        {
            throw new NotSupportedException("OrderDeliveryDowngradeAudit: not written (the KDS does not call it)");
        }

        public bool QueryAllOrderSourceSwitch(ref List<OrderSourceSwitchResultItem> switchList, ref string msg)
        {
            try
            {
                // Sends an empty BaseApiModel and, unlike the calls above, passes no 30 * 1000
                // argument.
                var response = this.DoJavaApiRequest<BaseApiModel, QueryAllOrderSourceSwitchResult>(RemoteServicePaths.QueryAllOrderSourceSwitch, new BaseApiModel());
                if (response != null && response.Status == ResponseStatus.Success)
                {
                    // switchList is replaced only on success; on failure the caller's list is left
                    // as it was.
                    switchList = response.data ?? new List<OrderSourceSwitchResultItem>();
                    return true;
                }
                // With no reply, msg becomes null rather than a fixed text. Nothing is logged on
                // any failure path here.
                msg = response?.GetMessage();
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return false;
        }

        public bool SaveProductOrderSourceSwitch(SaveProductOrderSourceSwitchRequestModel requestModel, ref string msg)
        {
            try
            {
                // Same shape as QueryAllOrderSourceSwitch: true only on a Success status. msg is
                // untouched on success; on failure it becomes the reply's message, null or the
                // exception text.
                var response = this.DoJavaApiRequest<SaveProductOrderSourceSwitchRequestModel, ApiResult>(RemoteServicePaths.SaveProductOrderSourceSwitch, requestModel);
                if (response != null && response.Status == ResponseStatus.Success)
                {
                    return true;
                }
                msg = response?.GetMessage();
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return false;
        }
    }
}
