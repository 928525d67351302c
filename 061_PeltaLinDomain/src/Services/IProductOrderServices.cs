/*
 * Contract for online order handling: state changes by order number, meal notices, order detail
 * queries, and SocketOrder helpers that derive the platform, address, codes and automation checks.
 * Many operations return bool success and put a message in an out msg. QueryAllOrderSourceSwitch
 * and SaveProductOrderSourceSwitch use ref parameters instead, so callers must initialise those
 * variables before the call. Helpers that take a SocketOrder return their value directly, with no
 * message.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 订单小票相关
    /// </summary>
    public interface IProductOrderServices : IBaseServices
    {
        /// <summary>
        /// Sends a meal notice request and reports the outcome as a bool plus msg.
        /// </summary>
        bool MealNotice(MealNoticeRequestModel mealNoticeRequest, out string msg);

        /// <summary>
        /// Returns a Storewebsite with no message or success flag.
        /// </summary>
        Storewebsite QueryStorewebsite();

        bool SetProductOrderStatus(int status, out string msg);

        bool StockFlowReturn(StockFlowReturnRequest request, out string msg);

        /// <summary>
        /// Returns the DTO directly and sets msg beside it, rather than returning a bool flag.
        /// </summary>
        QueryPreSaleOrderResponseDTO QueryPreSaleOrder(string orderNo,out string msg);

        string GetAddressInfo(SocketOrder order);

        /// <summary>
        /// 根据订单号得到在线商城订单信息
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="socketOrderInfo"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool QueryProductOrderInfoForClient(string orderNo, out SocketOrderInfo socketOrderInfo, out string msg, string actionType = "");

        /// <summary>
        /// 退款退货申请通知客户端门店点击退款退货申请方法
        /// </summary>
        /// <param name="orderIds"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool NotifyPickUp(List<long> orderIds, out string msg);

        /// <summary>
        /// Looks up extra SocketOrder information by order number, returning the object together
        /// with a message.
        /// </summary>
        SocketOrderAdditionalInfo GetSocketOrderAdditionalInfo(string orderNo, out string msg);

        string GetWaiMaiCode(SocketOrder socketOrder);

        bool PreparationMealComplete(ProductOrderStateChangeRequestModel requestModel, out string msg);

        /// <summary>
        /// Besides the message, reports the resulting state as a string in state.
        /// </summary>
        bool OrderReceived(string orderNo, out string state, out string msg);

        /// <summary>
        /// PrepareOrder, OrderCancel, OrderReverse and OrderComplete each act on an order number
        /// alone and report a bool plus msg.
        /// </summary>
        bool PrepareOrder(string orderNo, out string msg);

        bool OrderCancel(string orderNo, out string msg);

        bool OrderReverse(string orderNo, out string msg);

        bool OrderComplete(string orderNo, out string msg);

        /// <summary>
        /// Uses MealNoticeRequestModel, the same request type that MealNotice takes.
        /// </summary>
        bool KitchenCompleteNnotice(MealNoticeRequestModel orderKitchenCompleteNnoticeRequestModel, out string msg);

        /// <summary>
        /// On top of success and msg, yields a sequence of order numbers in orderNos.
        /// </summary>
        bool StatusLog(StatusLogRequestModel statusLogRequestModel, out IEnumerable<string> orderNos, out string msg);

        /// <summary>
        /// The count comes back in quantity; check the bool before using it.
        /// </summary>
        bool GetOrderRefundingQuantity(out int quantity, out string msg);

        /// <summary>
        /// 取餐码核销
        /// </summary>
        /// <param name="code"></param>
        /// <param name="mealCompleteByCodeResDTO"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool MealCompleteByCode(string code, out MealCompleteByCodeResDTO mealCompleteByCodeResDTO, out string msg);

        /// <summary>
        /// workType is passed as a plain string, not an enum; this check and the next three return
        /// a bare bool with no message.
        /// </summary>
        bool CheckAutoWork(SocketOrder order, string workType);

        bool CheckNoticeTime(SocketOrder order);

        bool IsAutoDelivery(SocketOrder order);

        bool IsDelivery(SocketOrder order);

        /// <summary>
        /// Fills logisticsOrderDto from the request model and describes the outcome in msg.
        /// </summary>
        bool LogisticsOrder_QueryOrderDetail(QueryLogisticsOrderDistributionInfoRequestModel requestModel, out LogisticsOrderDto logisticsOrderDto, out string msg);

        /// <summary>
        /// Decides from a set of product uids alone, with no order object.
        /// </summary>
        bool CheckIsSpecialOrderForDQ(IEnumerable<long> productUids);
        /// <summary>
        /// Log and Debug share one signature; orderNo is optional and defaults to an empty string.
        /// </summary>
        void Log(long orderId, string msg, string orderNo="");

        void Debug(long orderId, string msg, string orderNo = "");

        /// <summary>
        /// Returns void, so its effect can only come through side effects, such as changes to the
        /// ticketItems list the caller passes in.
        /// </summary>
        void CheckPackingItems(SocketOrder sOrder, List<TicketItem> ticketItems, long ticketUId, DateTime dt);

        /// <summary>
        /// Two overloads: one reads a SocketOrder, the other an orderSource string.
        /// </summary>
        string GetOrderPlatform(SocketOrder socketOrder);

        string GetOrderPlatform(string orderSource);

        /// <summary>
        /// 是否是平台订单
        /// </summary>
        /// <param name="socketOrder"></param>
        /// <returns></returns>
        bool IsPlatformOrder(SocketOrder socketOrder);

        /// <summary>
        /// Returns void, so any result is a change to ticket or to other state.
        /// </summary>
        void SetWebOrderPOIRecevie(Ticket ticket, SocketOrder socketOrder);

        PlatformDisplaySetting GetPlatformDisplaySetting();

        string GetPaymenthod(SocketOrder so);

        bool OrderDeliveryDowngradeAudit(OrderDeliveryDowngradeRequestModel requestModel, out string msg);

        /// <summary>
        /// The platform switches of every till of the store (which device takes which platform's orders).
        /// </summary>
        bool QueryAllOrderSourceSwitch(ref List<OrderSourceSwitchResultItem> switchList, ref string msg);

        /// <summary>
        /// Saves this till's platform switches.
        /// </summary>
        bool SaveProductOrderSourceSwitch(SaveProductOrderSourceSwitchRequestModel requestModel, ref string msg);
    }
}
