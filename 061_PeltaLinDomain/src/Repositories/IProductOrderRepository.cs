/*
 * Declares persistence for product orders and their socket orders: an existence check, an add, and
 * field-specific modifies of ProductOrderStatus, plus socket order lookups by web order number,
 * day sequence, states or id. Pick-up, refund, meal, preparation, shipping and dispatch-platform
 * flags are each set by one method and listed by another that returns orders or order numbers.
 * Parameterless day-ago cleanups cover additional info and order extensions.
 */
using PeltaLin.Domain.Objects;

using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductOrderRepository
    {
        bool IsExist(string OrderNo);
        bool Add(ProductOrderStatus productOrderStatus);
        bool Modify(ProductOrderStatus productOrderStatus);
        /// <summary>
        /// These three modifies take a whole ProductOrderStatus although each name targets certain
        /// fields, and the dispatch one adds isModifySyncUid, which defaults to false.
        /// </summary>
        bool ModifyTotalAmountByProductOrderUid(ProductOrderStatus productOrderStatus);
        bool ModifyStatusByProductOrderUid(ProductOrderStatus productOrderStatus);
        bool ModifyDispatchStatusByProductOrderUid(ProductOrderStatus productOrderStatus, bool isModifySyncUid = false);
        ProductOrderStatus GetProductOrderStatusByProductOrderNo(string orderNo);
        /// <summary>
        /// Takes many order numbers and answers with a single bool for the whole list.
        /// </summary>
        bool IsExistCancelOrder(List<string> lstOrderNo);
        ProductOrderStatus GetProductOrderStatusByDispatchUid(string dispatchUid);
        List<ProductOrderStatus> GetAllProductOrderStatus();
        bool AddProductOrderAppointmentNotice(ProductOrderAppointmentNotice productOrderAppointmentNotice);
        List<ProductOrderAppointmentNotice> GetProductOrderAppointmentNotices();
        /// <summary>
        /// Marks a list of order numbers in one call and reports one bool.
        /// </summary>
        bool ProductOrderAppointmentNoticed(List<string> lstOrderNo);
        ProductOrderAppointmentNotice GetLatestProductOrderAppointmentNotice();
        bool ModifyIsPrintLabelByProductOrderUid(ProductOrderStatus productOrderStatus);
        /// <summary>
        /// Socket orders can be found by web order number here or by day sequence below, and both
        /// keys are strings.
        /// </summary>
        SocketOrder GetSocketOrderByWebOrderNo(string webOrderNo);
        SocketOrder GetSocketOrderByDaySeq(string daySeq);
        /// <summary>
        /// 获取待处理订单数量
        /// </summary>
        /// <returns></returns>
        int GetSocketOrderCountByStates(IEnumerable<int> states);

        /// <summary>
        /// Two parameterless queries return socket orders, and the second is a separate variant for
        /// DQ.
        /// </summary>
        IEnumerable<SocketOrder> GetAutoCashierOrder();

        IEnumerable<SocketOrder> GetAutoCashierOrderForDQ();

        /// <summary>
        /// 待取货订单
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="beginTime">订单创建时间</param>
        /// <param name="endTime">订单创建时间</param>
        /// <param name="pageNum">页码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="count">记录数</param>
        /// <returns></returns>
        IEnumerable<SocketOrder> GetNeedPickUpNoticeOrders(string keyword, System.DateTime beginTime, System.DateTime endTime, int pageNum, int pageSize, out int count);

        /// <summary>
        /// Uses the same keyword and time filter as the paged query above but takes no page
        /// arguments, and it returns a list of object arrays whose element types the caller must
        /// know.
        /// </summary>
        List<object[]> GetNeedPickUpNoticeOrdersCount(string keyword, System.DateTime beginTime, System.DateTime endTime);
        /// <summary>
        /// 根据订单获取订单明细
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        IEnumerable<SocketOrderItem> GetSocketOrderItemsByOrderId(long orderId);

        /// <summary>
        /// Acts on a list of order numbers and reports one bool.
        /// </summary>
        bool NotifyPickUp(List<string> lstOrderNo);

        /// <summary>
        /// SetIsApplyRefund takes a ProductOrderStatus, and GetApplyRefundOrderNos returns order
        /// number strings.
        /// </summary>
        bool SetIsApplyRefund(ProductOrderStatus productOrderStatus);

        IEnumerable<string> GetApplyRefundOrderNos();

        /// <summary>
        /// 添加订单通知
        /// </summary>
        /// <param name="orderAdditionalInfo"></param>
        /// <returns></returns>
        bool AddSocketOrderAdditionalInfo(SocketOrderAdditionalInfo orderAdditionalInfo);
        /// <summary>
        /// 根据订单号获取订单通知配置
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        SocketOrderAdditionalInfo GetSocketOrderAdditionalInfo(string orderNo);

        /// <summary>
        /// 根据订单号删除订单通知配置
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        bool DeleteSocketOrderAdditionalInfo(string orderNo);
        /// <summary>
        /// 删除订单通知配置
        /// </summary>
        /// <returns></returns>
        bool DeleteSocketOrderAdditionalInfoDayAgo();

        /// <summary>
        /// These three updates each take the whole SocketOrderAdditionalInfo, and the preparation
        /// notice data and the preparation notice flag are written by separate calls.
        /// </summary>
        bool UpdateIsLowIncomeOrderNotice(SocketOrderAdditionalInfo orderAdditionalInfo);
        bool UpdatePreparationNoticeData(SocketOrderAdditionalInfo orderAdditionalInfo);

        bool UpdateIsPreparationNotice(SocketOrderAdditionalInfo orderAdditionalInfo);

        /// <summary>
        /// Returns additional-info records, not socket orders.
        /// </summary>
        IEnumerable<SocketOrderAdditionalInfo> GetPreparationNoticeOrders();

        /// <summary>
        /// Sets the package fee of one order by order number, and the fee is a decimal.
        /// </summary>
        bool UpdateSocketOrderPackageFee(string orderNO, decimal packageFee);

        /// <summary>
        /// 设置是否已通知备餐 
        /// </summary>
        /// <param name="productOrderStatus"></param>
        /// <returns></returns>
        bool SetIsMealNotice(ProductOrderStatus productOrderStatus);

        /// <summary>
        /// 获取已通知备餐的订单号
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> GetMealNoticeSocketOrderNos();

        /// <summary>
        /// GetShipNoticeOrder returns socket orders, and CompleteShipNotice acts on one order
        /// number and reports a bool.
        /// </summary>
        IEnumerable<SocketOrder> GetShipNoticeOrder();

        bool CompleteShipNotice(string orderNo);

        /// <summary>
        /// Acts on one order number, and the next method returns order numbers as strings.
        /// </summary>
        bool DispatchPlatformReceive(string orderNo);

        IEnumerable<string> GetDispatchPlatformNotReceiveOrderNos();

        /// <summary>
        /// 更新排号
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="lineUp"></param>
        /// <returns></returns>
        bool UpdateLineUp(string orderNo, string lineUp);

        /// <summary>
        /// Keyed by a long order id, unlike the many methods here that use order number strings.
        /// </summary>
        List<ProductOrderExtraFee> GetProductorderExtraFee(long productOrderId);

        /// <summary>
        /// Batch lookup of order extensions for a sequence of order UIds.
        /// </summary>
        IEnumerable<ProductOrderExt> GetProductOrderExtByOrderUids(IEnumerable<long> orderUids);

        /// <summary>
        /// Takes no arguments, so the age cut-off is not passed in by the caller.
        /// </summary>
        bool DeleteProductOrderExtDayAgo();
    }
}
