using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Storage for socket orders and their delivery details. Most updates take the whole
    /// SocketOrder, and each method writes only its own field group.
    /// </summary>
    public interface ISocketOrderRepository
    {
        /// <summary>
        /// Batch form of the full-data insert. One bool covers every order in the call.
        /// </summary>
        bool AddSocketOrdersFullData(IEnumerable<SocketOrder> socketOrders);
        /// <summary>
        /// The order and its items are passed separately, so the caller decides which items are
        /// stored with the order.
        /// </summary>
        bool AddSocketOrderFullData(SocketOrder socketOrder, IEnumerable<SocketOrderItem> socketOrderItems);

        /// <summary>
        /// 根据订单服务类型网络通知信息  添加/修改  订单配送信息
        /// (内存中的缓存对象并不会更改)
        /// </summary>
        /// <param name="socketOrder"></param>
        /// <returns></returns>
        bool InsertOrUpdateSocketOrder(SocketOrder socketOrder);

        /// <summary>
        /// 更新订单配送地址信息
        /// </summary>
        /// <param name="socketOrder"></param>
        /// <returns></returns>
        bool UpdateSocketOrderAddressInfo(SocketOrder socketOrder);

        /// <summary>
        /// 获取外卖订单信息
        /// </summary>
        /// <param name="productOrderId"></param>
        /// <returns></returns>
        ProductOrderTakeAwayInfo GetProductOrderTakeAwayInfo(long productOrderId);

        /// <summary>
        /// 更新订单配送降级信息
        /// </summary>
        /// <param name="socketOrder"></param>
        /// <returns></returns>
        bool UpdateForOrderDeliveryDowngrade(SocketOrder socketOrder);

        /// <summary>
        /// 修改订单配送时间（快递和预约外卖）
        /// </summary>
        /// <param name="socketOrder"></param>
        /// <returns></returns>
        bool UpdateSocketOrderDeliveryTime(SocketOrder socketOrder);

        /// <summary>
        /// 修改订单备注
        /// </summary>
        /// <param name="socketOrder"></param>
        /// <returns></returns>
        bool UpdateSocketOrderComment(SocketOrder socketOrder);
    }
}
