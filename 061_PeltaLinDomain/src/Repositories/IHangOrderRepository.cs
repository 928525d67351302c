using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Held orders and their items. A markNO groups related held orders, and backup rows are kept
    /// in a separate backup store.
    /// </summary>
    public interface IHangOrderRepository
    {
        /// <summary>
        /// 根据预约单Uid判断是否已存在挂单数据
        /// </summary>
        /// <param name="appointmentTicketUid"></param>
        /// <returns></returns>
        bool IsExistHangOrderByAppointment(long? appointmentTicketUid);

        /// <summary>
        /// 根据预约单Uid判断是否已存在挂单数据
        /// </summary>
        /// <param name="appointmentUid"></param>
        /// <returns></returns>
        bool IsExistHangOrderByAppointmentUid(long? appointmentUid);

        /// <summary>
        /// 更新挂单的人数
        /// </summary>
        /// <param name="tableUId"></param>
        /// <param name="peopleQty"></param>
        bool UpdateHangOrderPeopleQty(long tableUId, int peopleQty);

        /// <summary>
        /// 添加挂单
        /// </summary>
        /// <param name="orders">挂单集合</param>
        /// <param name="orderItems">挂单商品项集合</param>
        void AddHangOrder(IEnumerable<HangOrder> orders, IEnumerable<HangOrderItem> orderItems);

        /// <summary>
        /// 添加挂单
        /// </summary>
        /// <param name="order">挂单集合</param>
        bool AddHangOrder(HangOrder order);

        /// <summary>
        /// 添加挂单商品项
        /// </summary>
        /// <param name="orderItems">挂单商品项集合</param>
        /// <returns></returns>
        bool AddHangOrderItems(IEnumerable<HangOrderItem> orderItems);

        /// <summary>
        /// 更新挂单商品项价格
        /// </summary>
        /// <param name="orderItems">挂单商品项集合</param>
        /// <returns></returns>
        bool UpdateHangOrderItemPrice(IEnumerable<HangOrderItem> orderItems);

        /// <summary>
        /// 更新挂单额外信息
        /// </summary>
        /// <param name="uId">挂单UId</param>
        /// <param name="extraData">额外数据（JSON）</param>
        /// <returns>更新成功返回true</returns>
        bool UpdateHangOrderExtraData(long uId, string extraData);

        /// <summary>
        /// 批量更新挂单数据
        /// </summary>
        /// <param name="hangOrders"></param>
        /// <returns></returns>
        bool UpdateHangOrderData(IEnumerable<HangOrder> hangOrders);

        /// <summary>
        /// Returns the table name for an appointment.
        /// </summary>
        string GetHangOrderTableNameByAppointmentUid(long appointmentUid);

        /// <summary>
        /// When a held order exists, its markNO is given through the out parameter.
        /// </summary>
        bool IsExistsHangOrderInTable(string tabletNO, out long markNO);

        /// <summary>
        /// 根据挂单markNO获得该挂单关联的所有挂单
        /// </summary>
        /// <param name="markNO"></param>
        /// <returns></returns>
        HangOrder GetHangOrderByMarkNO(long markNO);

        /// <summary>
        /// Is exist Prepare 状态 HangOrder
        /// jira:3184
        /// </summary>
        /// <param name="markNO"></param>
        /// <returns>true : is exist</returns>
        bool IsPrepareHangOrder(long markNO);

        /// <summary>
        /// 获取所有挂单数据
        /// </summary>
        /// <returns></returns>
        List<HangOrder> GetAllHangOrders();

        /// <summary>
        /// Gets the all hang order uids.
        /// </summary>
        /// <returns></returns>
        IEnumerable<long> GetAllHangOrderUids();

        /// <summary>
        /// 获取可在预约上下单的挂单
        /// </summary>
        /// <returns></returns>
        List<HangOrder> GetAllHangOrdersForAppointment();
        
        /// <summary>
        /// 根据号牌Uid获取一批相关联的挂单（包含子挂单）
        /// </summary>
        /// <param name="markNO"></param>
        /// <returns></returns>
        List<HangOrder> GetAllHangOrdersByMarkNO(long markNO);

        /// <summary>
        /// 删除商品项
        /// </summary>
        /// <param name="hangOrderUid">挂单Uid</param>
        /// <returns></returns>
        bool DeleteHangOrderItemsByHangOrderUid(long hangOrderUid);

        /// <summary>
        /// 是否存在临时单
        /// </summary>
        /// <returns></returns>
        bool IsExistTemporaryTicket();

        /// <summary>
        /// 获取临时单数量
        /// </summary>
        /// <returns></returns>
        int GetTemporaryTicketCount();

        /// <summary>
        /// 批量获取临时单信息
        /// </summary>
        /// <returns></returns>
        List<HangOrder> GetAllTemporaryTicket();
        /// <summary>
        /// 根据挂单Uid获取该挂单的商品列表
        /// </summary>
        /// <param name="hangOrderUId"></param>
        /// <returns></returns>
        IEnumerable<HangOrderItem> GetHangOrderItemsByHangOrderUid(long hangOrderUId);

        /// <summary>
        /// 根据挂单Uid删除挂单
        /// </summary>
        /// <param name="hangOrderUid"></param>
        /// <returns></returns>
        bool DeleteHangOrderByHangOrderUid(long hangOrderUid);

        /// <summary>
        /// 根据HangOrderUId从HangOrderBak中获取数据
        /// </summary>
        /// <param name="hangOrderUid">HangOrder表中的主键</param>
        /// <returns></returns>
        HangOrder GetHangOrderFromBakByHangOrderUid(long hangOrderUid);

        /// <summary>
        /// 根据orderUids 查询HangOrders
        /// </summary>
        /// <param name="hangOrderUids"></param>
        /// <returns></returns>
        IEnumerable<HangOrder> GetHangOrdersByUids(IEnumerable<long> hangOrderUids);

        /// <summary>
        /// 根据orderUids 查询HangOrderItems
        /// </summary>
        /// <param name="hangOrderUids"></param>
        /// <returns></returns>
        IEnumerable<HangOrderItem> GetHangOrderItemsByHangOrderUids(IEnumerable<long> hangOrderUids);

        /// <summary>
        /// Moves the given held orders into one markNO group.
        /// </summary>
        bool UpdateMarkNoByHangOrderUids(IEnumerable<long> hangOrderUids, long markNO);

        /// <summary>
        /// Copies the given held orders into the backup store.
        /// </summary>
        void Backup(IEnumerable<long> hangOrderUids);

        /// <summary>
        /// Restores held orders from the backup store.
        /// </summary>
        void RecoverFromBackup();

        /// <summary>
        /// Removes backup rows for the given Uids.
        /// </summary>
        void DeleteBackup(IEnumerable<long> hangOrderUids);

        /// <summary>
        /// Marks backup rows for the given Uids as complete.
        /// </summary>
        void CompleteBackup(IEnumerable<long> hangOrderUids);

        /// <summary>
        /// Clears backup rows that have expired.
        /// </summary>
        void DeleteExpiredBackupData();

        /// <summary>
        /// Adds the old held order and its items and deletes the one with this Uid in a single
        /// call.
        /// </summary>
        bool AddAndDeleteHangOrderByHangOrderUid(long hangOrderUId, HangOrder oldHangOrder, IEnumerable<HangOrderItem> oldHangOrderItems);

    }
}
