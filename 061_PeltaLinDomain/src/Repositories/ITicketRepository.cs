using PeltaLin.Domain.Objects;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects.Tickets;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Ticket storage. Writes that take a TransactionWrapper commit with the caller's other
    /// changes. The AddTicket overload taking a request model reports errors through its out
    /// message.
    /// </summary>
    public partial interface ITicketRepository
    {
        /// <summary>
        /// 通过TicketUid获得销售小票Uid
        /// </summary>
        /// <param name="ticketUId"></param>
        /// <returns></returns>
        long GetSellTicketUidByTicketUId(long ticketUId);

        /// <summary>
        /// 通过TicketUid获得销售小票名称
        /// </summary>
        /// <param name="ticketUId"></param>
        /// <returns></returns>
        List<string> GetSellTicketNamesByTicketUId(long ticketUId);

        /// <summary>
        /// 根据ticketid获取小票商品列表
        /// </summary>
        /// <param name="ticketId"></param>
        /// <returns></returns>
        IEnumerable<TicketItem> GetTicketItemByTicketId(long ticketId);

        /// <summary>
        /// 获取最后一条ticket记录
        /// </summary>
        /// <returns></returns>
        Ticket GetLastestTicket();

        /// <summary>
        /// 更新挂单完成状态
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="remark"></param>
        /// <param name="state"></param>
        /// <param name="ticketPayments"></param>
        /// <param name="ticketItems"></param>
        /// <returns></returns>
        bool UpdateTicketIsComplete(Ticket ticket, string remark, int state, IEnumerable<TicketPayment> ticketPayments,
            IEnumerable<TicketItem> ticketItems);

        /// <summary>
        /// Sets only the completion flag by uid. It takes no payments, items or remark, unlike the
        /// overload taking a Ticket.
        /// </summary>
        bool UpdateTicketIsComplete(long ticketUid, int isComplete);

        /// <summary>
        /// 添加小票projectId=null
        /// </summary>
        /// <param name="data">添加小票数据源</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool AddTicket(TicketRefundServiceRequestModel data,out string msg);

        /// <summary>
        /// 添加小票
        /// </summary>
        /// <param name="tran">事务</param>
        /// <param name="ticket">小票</param>
        /// <param name="ticketPayments">小票支付</param>
        /// <param name="ticketItems">小票商品</param>
        bool AddTicket(TransactionWrapper tran, Ticket ticket, IEnumerable<TicketPayment> ticketPayments,
            IEnumerable<TicketItem> ticketItems);

        /// <summary>
        /// 删除小票信息
        /// </summary>
        /// <param name="ticketUid"></param>
        void RemoveTicketInfo(long ticketUid);

        /// <summary>
        /// 收银小票流程，退款成功后，更新小票信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UpdateTicketWithRefundEnded(TicketRefundServiceRequestModel data,out string msg);

        /// <summary>
        /// 从明细（uid）中查询 是预约单的明细（uid）
        /// </summary>
        /// <param name="uids"></param>
        /// <returns></returns>
        List<long> GetDepositedTicketUids(IEnumerable<long> uids);

        /// <summary>
        /// 通过Uid查询小票
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <returns></returns>
        Ticket GetByTicketUid(long ticketUid);

        /// <summary>
        /// 根据挂单Uid获取销售单
        /// </summary>
        /// <param name="hangOrderTempUid"></param>
        /// <returns></returns>
        Ticket GetByTicketHangOrderUid(long hangOrderTempUid);

        /// <summary>
        /// 获取小票支付信息
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <returns></returns>
        IEnumerable<TicketPayment> GetTicketPaymentByTicketId(long ticketUid);

        /// <summary>
        /// 根据会员号获取最新价格
        /// </summary>
        /// <param name="productBarcode"></param>
        /// <param name="customerNum"></param>
        /// <returns></returns>
        decimal? GetLastMemberPrice(string productBarcode, string customerNum);

        /// <summary>
        /// 根据小票单号获得小票信息
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        Ticket GetByTicketSn(string sn);

        /// <summary>
        /// 更新储值支出
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="ticketUId"></param>
        /// <param name="shoppingCardCosts">储值支出</param>
        /// <returns></returns>
        bool UpdateShoppingCardCost(TransactionWrapper transaction, long ticketUId,
            IEnumerable<ShoppingCardCost> shoppingCardCosts);

        /// <summary>
        /// 挂单是否已结算
        /// </summary>
        /// <param name="hangOrderTempUid"></param>
        /// <returns></returns>
        bool IsAlreadyCashed(long hangOrderTempUid);

        /// <summary>
        /// 获取小票列表-分页
        /// </summary>
        /// <param name="searchKey"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        List<Ticket> GetTicketListPager(string searchKey, DateTime? startTime, DateTime? endTime, int pageIndex, int pageSize);

        /// <summary>
        /// 更新小票客户信息
        /// </summary>
        /// <param name="ticketUId"></param>
        /// <param name="customer"></param>
        /// <returns></returns>
        bool UpdateTicketCustomer(long ticketUId, Customer customer);

        /// <summary>
        /// 根据小票组Uid获取小票
        /// </summary>
        /// <param name="ticketGroupUid"></param>
        /// <returns></returns>
        IEnumerable<Ticket> GetTicketsByTicketGroupUid(long ticketGroupUid);

        /// <summary>
        /// 根据收银单uid获取收银单订单来源
        /// </summary>
        /// <param name="uids"></param>
        /// <returns></returns>
        Dictionary<long, string> GetOrderSourceByTicketUids(IEnumerable<long> uids);

        /// <summary>
        /// 清空app超时小票信息
        /// </summary>
        void ClearInfoTicketTimtOut();

        /// <summary>
        /// 查询异常账务
        /// 后台查询
        /// </summary>
        /// <param name="abnormalState"></param>
        /// <returns></returns>
        List<Ticket> GetAbnormalTickets(int abnormalState);

        /// <summary>
        /// 搜索异常账务
        /// 已重做异常账务
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="abnormalState"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        List<Ticket> GetAbnormalTickets(string keyword, DateTime? startTime, DateTime? endTime, int? abnormalState, int pageIndex, int pageSize);

        /// <summary>
        /// 获取搜索异常账务数量
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="abnormalState"></param>
        /// <returns></returns>
        int GetAbnormalTicketsCount(string keyword, DateTime? startTime, DateTime? endTime, int? abnormalState);

        /// <summary>
        /// 删除异常账务收银单支付方式明细
        /// 后台设置
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <returns></returns>
        bool DeleteAbnormalTicketPaymentsBy(long ticketUid);

        /// <summary>
        /// 异常账务收银单支付方式明细
        /// 后台设置
        /// </summary>
        /// <param name="abnormalTicketPaymentInfos"></param>
        /// <returns></returns>
        bool SaveAbnormalTicketPayments(IEnumerable<AbnormalTicketPayment> abnormalTicketPaymentInfos);

        /// <summary>
        /// 获取异常账务收银单支付方式细
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <returns></returns>
        IEnumerable<AbnormalTicketPayment> GetAbnormalTicketPaymentsBy(long ticketUid);

        /// <summary>
        /// 更新异常账务标记收银单
        /// 后台设置
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <param name="abnormalState"></param>
        /// <returns></returns>
        bool UpdateTicketAbnormalState(long ticketUid, int? abnormalState);

        /// <summary>
        /// 更新收银单完成类型
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <param name="completeType"></param>
        /// <returns></returns>
        bool UpdateTicketCompleteType(long ticketUid, int? completeType);

        /// <summary>
        /// 更新收银单备注
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        bool UpdateTicketRemark(long ticketUid, string remark);

        /// <summary>
        /// 更新收银单已传标记
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <param name="sentState"></param>
        /// <returns></returns>
        bool UpdateTicketSentState(long ticketUid, int sentState);

        /// <summary>
        /// 更新收银单基享信息
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="updateTicketPayments"></param>
        /// <returns></returns>
        bool UpdateTicketInfo(Ticket ticket, List<UpdateTicketPayment> updateTicketPayments);

        /// <summary>
        /// 更新收银单会员余额使用日志
        /// </summary>
        /// <param name="ticketId"></param>
        /// <param name="customerBalanceUsedLog"></param>
        /// <returns></returns>
        bool UpdateTicketCustomerBalanceUsedLog(long ticketId, CustomerBalanceUsedLog customerBalanceUsedLog);

        /// <summary>
        /// 获取H5支付后的data（Post）
        /// </summary>
        IEnumerable<PeltalinH5Pay> GetPeltalinH5Pays();

        /// <summary>
        /// 根据SN（小票单号）删除H5支付后的data(post)
        /// </summary>
        bool DelPeltalinH5Pay(string sn);
        /// <summary>
        /// 通过销售小票UID获取退款小票UID
        /// </summary>
        /// <param name="sellTicketUid"></param>
        /// <returns></returns>
        IEnumerable<long> GetReturnTicketUidsBySellTicketUid(long sellTicketUid);
    }
}
