/*
 * Calls the store API's push-notification endpoints to fetch notification records and historical
 * web orders, then converts the order records into the SocketOrder shape. Both request methods log
 * failures and catch exceptions, returning the API result or null. The notification query counts
 * consecutive 1033 error codes in an instance field. It calls the global VerifyAccountPassword
 * hook for the first three of them, and a successful query resets the count. ConvertToSocketOrder
 * takes the output of QueryHistoryOrder and copies fields across one to one; the few derived
 * values are noted at their lines.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System.Threading;
using System.Collections.Generic;
using System;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class NewSyncServices : INewSyncServices, IBaseServices
    {
        /// <summary>
        /// Upper bound on how many times one run of 1033 errors may call the verification hook.
        /// </summary>
        const int MAX_INPUT_PWD = 3;
        /// <summary>
        /// Consecutive 1033 failures seen by this instance; any successful notification query
        /// resets it to 0.
        /// </summary>
        private int m_ErrorInputCount = 0;

        #region PushNotification 相关接口

        /// <summary>
        /// 获取通知子表数据记录
        /// </summary>
        /// <returns>返回结果</returns>
        public ApiResult<List<NotifyData>> QueryNotifyData(long userId, int messageType, List<string> messageIds)
        {
            // Returned unchanged when the request throws, so a thrown request yields null.
            ApiResult<List<NotifyData>> queryNotifyDataResult = null;
            NotifyDataRequestModel notifyDataRequestModel = new NotifyDataRequestModel() { userId = userId, messageType = messageType, messageIds = messageIds };
            try
            {

                queryNotifyDataResult = this.DoStoreApiRequest<NotifyDataRequestModel, ApiResult<List<NotifyData>>>("PushNotification/v1/Notify/QueryNotifyData", notifyDataRequestModel, 30 * 1000);
                // If the API returns null, reading Status throws; the catch below logs it and the
                // method returns null.
                if (queryNotifyDataResult.Status == ResponseStatus.Success)
                {
                    // A success ends a run of 1033 errors, so the next 1033 may call the hook
                    // again.
                    m_ErrorInputCount = 0;
                    return queryNotifyDataResult;
                }

                if (queryNotifyDataResult.ErrorCode == 1033)
                {
                    // Interlocked keeps the count correct when several threads receive 1033 at
                    // once. The first three 1033 responses in a row call the hook; the fourth and
                    // later ones are only logged until a success resets the count.
                    if (Interlocked.Increment(ref m_ErrorInputCount) <= MAX_INPUT_PWD)
                    {
                        // The hook is optional. When it is unset nothing is invoked, and the
                        // failure is only logged.
                        Global.VerifyAccountPassword?.Invoke();
                    }
                }

                // Reached for every non-success status, 1033 included, so every failure is logged
                // and the failed result is still returned.
                LoggerFactory.GetLogger().ErrorAsync("获取通知子表数据记录失败:" + queryNotifyDataResult.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取通知子表数据请求API时出错(ex):" + ex.ToString());
            }

            return queryNotifyDataResult;
        }

        /// <summary>
        /// 拉取历史网单数据
        /// </summary>
        /// <param name="syncHistoryOrderRequestModel">查询条件</param>
        /// <returns></returns>
        public List<HistorySocketOrder> QueryHistoryOrder(SyncHistoryOrderRequestModel syncHistoryOrderRequestModel)
        {
            List<HistorySocketOrder> datas = null;

            try
            {
                // The caller's query conditions pass straight through; the timeout is 30 seconds.
                var syncOrderResult = this.DoStoreApiRequest<SyncHistoryOrderRequestModel, ApiResult<List<HistorySocketOrder>>>("pushNotification/v1/Notify/QueryHistoryOrder", syncHistoryOrderRequestModel, 30 * 1000);
                if (syncOrderResult.Status == ResponseStatus.Success)
                {
                    // The result list is returned as the API sent it, without copying.
                    return syncOrderResult.Result;
                }

                LoggerFactory.GetLogger().ErrorAsync("拉取历史网单数据失败:" + syncOrderResult.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("拉取历史网单数据出错(ex):" + ex.ToString());
            }

            // datas is never assigned, so every failure path returns null.
            return datas;
        }

        /// <summary>
        /// 集中转换网单操作对象
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public List<SocketOrder> ConvertToSocketOrder(List<HistorySocketOrder> list)
        {
            // Null and empty input both return null rather than an empty list, so callers must
            // check for null.
            if (list == null || list.Count == 0) return null;

            List<SocketOrder> result = new List<SocketOrder>();

            foreach (HistorySocketOrder socketOpearteOrder in list)
            {
                // Most fields copy across one to one. TotalQuantity is the number of item lines,
                // not the sum of their quantities: two lines with quantities 3 and 1 give 2, and a
                // null item list gives 0.
                SocketOrder socketOrder = new SocketOrder
                {
                    Id = socketOpearteOrder.id,
                    Datetime = socketOpearteOrder.time,
                    CustomerNumber = socketOpearteOrder.customerNumber,
                    CustomerTel = socketOpearteOrder.customerTel,
                    CustomerAddress = socketOpearteOrder.customerAddress,
                    CustomerName = socketOpearteOrder.customerName,
                    Comment = socketOpearteOrder.comment,
                    Discount = socketOpearteOrder.discount,
                    TotalAmount = socketOpearteOrder.totalAmount,
                    TotalQuantity = socketOpearteOrder.productorderitems?.Count() ?? 0,
                    TotalProfit = socketOpearteOrder.totalProfit,
                    OrderNO = socketOpearteOrder.orderNo,
                    State = socketOpearteOrder.state,
                    PaymentMethod = socketOpearteOrder.paymentMethod,
                    OperTime = socketOpearteOrder.updateTime,
                    DeliveryType = socketOpearteOrder.deliveryType,
                    DeliveryTime = socketOpearteOrder.deliveryTime,
                    RestaurantAreaName = socketOpearteOrder.restaurantAreaName,
                    RestaurantTableName = socketOpearteOrder.restaurantTableName,
                    ReservationTime = socketOpearteOrder.reservationTime,
                    TaxFee = socketOpearteOrder.taxFee,
                    ServiceFee = socketOpearteOrder.serviceFee,
                    ShippingFee = socketOpearteOrder.shippingFee,
                    OrderSource = socketOpearteOrder.orderSource,
                    OrderSourceKey = socketOpearteOrder.orderSourceKey,
                    OriginalPrice = socketOpearteOrder.originalPrice,
                    RefundStauts = socketOpearteOrder.refundStauts,
                    HasInvoiced = socketOpearteOrder.hasInvoiced,
                    guiderUid = socketOpearteOrder.guiderUid,
                    InvoiceTitle = socketOpearteOrder.invoiceTitle,
                    PayType = socketOpearteOrder.payType,
                    UsedPoint = socketOpearteOrder.usedPoint,
                    PointAfterUsed = socketOpearteOrder.pointAfterUsed,
                    PointToMoney = socketOpearteOrder.pointToMoney,
                    orderSourceSn = socketOpearteOrder.orderSourceSn,
                    daySeq = socketOpearteOrder.daySeq,
                    packageFee = socketOpearteOrder.packageFee,
                    kdsState = socketOpearteOrder.kdsState,
                    poiReceive = socketOpearteOrder.poiReceive,
                    activityFeePlatFormPart = socketOpearteOrder.activityFeePlatFormPart,
                    activityFeeShopPart = socketOpearteOrder.activityFeeShopPart,
                    rewardPoint = socketOpearteOrder.rewardPoint,
                    TaxpayerId = socketOpearteOrder.taxpayerId,
                    Downgraded = socketOpearteOrder.downgraded,
                    SourceType = socketOpearteOrder.sourceType,
                    discountInfo = socketOpearteOrder.discountInfo,
                };

                // orderItems is only assigned when there are items, so an order without items
                // keeps whatever default SocketOrder gives that field.
                if (socketOpearteOrder.productorderitems != null && socketOpearteOrder.productorderitems.Count > 0)
                {
                    socketOrder.orderItems = new List<SocketOrderItem>();
                    foreach (HistorySocketOrderItem socketOperateOrderItem in socketOpearteOrder.productorderitems)
                    {
                        // ProductPrice takes productEShopSellPrice, the same source as
                        // ProductEShopSellPrice. Quantity and both discounts are cast to double,
                        // and a null CustomerPassProductUseCount stays null. OrderItemAttributes
                        // is the source collection itself, so the loop below also changes the
                        // attributes held by the source item.
                        SocketOrderItem socketOrderItem = new SocketOrderItem
                        {
                            Id = socketOperateOrderItem.id,
                            ProductUid = socketOperateOrderItem.productUid,
                            ProductName = socketOperateOrderItem.productName,
                            ProductBarcode = socketOperateOrderItem.productBarcode,
                            ProductQuantity = (double)socketOperateOrderItem.productQuantity,
                            ProductPrice = socketOperateOrderItem.productEShopSellPrice,
                            ProductDiscount = (double)socketOperateOrderItem.productDiscount,
                            ProductTotalAmount = socketOperateOrderItem.productTotalAmount,
                            ProductTotalProfit = socketOperateOrderItem.productTotalProfit,
                            OrderId = socketOperateOrderItem.productOrderId,
                            IsCustomerDiscount = socketOperateOrderItem.isCustomerDiscount,
                            CustomerDiscount = (double)socketOperateOrderItem.customerDiscount,
                            CustomerPrice = socketOperateOrderItem.customerPrice,
                            PromotionRuleUId = socketOperateOrderItem.promotionRuleUid,
                            CustomerPassProductUseCount = socketOperateOrderItem.customerPassProductUseCount == null ? (decimal?)null : socketOperateOrderItem.customerPassProductUseCount,
                            IsCustomerPoint = socketOperateOrderItem.isCustomerPoint,
                            Comment = socketOperateOrderItem.comment,
                            kdsState = socketOperateOrderItem.kdsState,
                            DiscountTypes = socketOperateOrderItem.discountTypes,
                            EshopSellPrice = socketOperateOrderItem.eShopSellPrice,
                            ProductEShopSellPrice = socketOperateOrderItem.productEShopSellPrice,
                            PackageComboGroupUid = socketOperateOrderItem.packageComboGroupUid,
                            PackageUid = socketOperateOrderItem.packageUid,
                            PackageCount = socketOperateOrderItem.packageCount,
                            OrderItemAttributes = socketOperateOrderItem.productOrderItemAttributes,
                            RefundQuantity = socketOperateOrderItem.refundQuantity,
                            State = socketOperateOrderItem.state,
                            TotalAmount = socketOperateOrderItem.totalAmount,
                            TakeAwayNum = socketOperateOrderItem.takeAwayNum,
                            sceneMarketingRule = socketOperateOrderItem.sceneMarketingRule
                        };

                        if (socketOrderItem.OrderItemAttributes != null && socketOrderItem.OrderItemAttributes.Any())
                        {
                            foreach (ProductAttribute attribute in socketOrderItem.OrderItemAttributes)
                            {
                                // A zero uid is filled from productAttributeUid, so an attribute
                                // with uid 0 and productAttributeUid 42 ends up with uid 42.
                                // Attributes with a non-zero uid are left as they are.
                                if (attribute.uid == 0) 
                                    attribute.uid = attribute.productAttributeUid;
                            }
                        }

                        socketOrder.orderItems.Add(socketOrderItem);
                    }
                }

                // The payment info is shared with the source order, not copied.
                socketOrder.OrderPayinfos = socketOpearteOrder.productorderpayinfos;

                // Results keep the order of the input list.
                result.Add(socketOrder);
            }

            return result;
        }

        #endregion
    }
}
