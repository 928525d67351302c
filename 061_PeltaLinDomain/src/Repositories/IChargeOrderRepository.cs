using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Top-up orders. Complete takes both the order Uid and a refund Uid, and Delete works by
    /// refund Uid, so both keys must stay matched.
    /// </summary>
    public interface IChargeOrderRepository
    {
        /// <summary>
        /// 保存充值订单
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        bool Save(ChargeOrder order);

        /// <summary>
        /// 保存已上传的挂账充值记录（本地报表用）
        /// </summary>
        bool SaveRechargeForReport(ChargeOrder order);

        /// <summary>
        /// 更新充值订单
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        bool Update(ChargeOrder order);

        /// <summary>
        /// 充值状态做为已经完结
        /// </summary>
        /// <param name="orderUid"></param>
        /// <returns></returns>
        bool Complete(long orderUid,long refundUid);

        /// <summary>
        /// Removes the order by refund Uid, not by order Uid.
        /// </summary>
        bool Delete(long refundUid);

        /// <summary>
        /// 获取充值订单
        /// </summary>
        /// <param name="cashierUId"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        IEnumerable<ChargeOrder> GetChargeOrders(long cashierUId, DateTime start, DateTime end);

        /// <summary>
        /// 获取没有上传的充值订单
        /// </summary>
        /// <returns></returns>
        IEnumerable<ChargeOrder> GetUnSentData();

        /// <returns>DebtUser.TotalDebt for CurrentSelectedDebtUser</returns>
        DebtUser GetDebtUser();

        /// <summary>
        /// Type 0 is the default check.
        /// </summary>
        bool CheckNotice(int type = 0);

        /// <summary>
        /// Records that a top-up notice was shown.
        /// </summary>
        bool AddChargeOrderNoticeHistory(ChargeOrderNoticeHistory chargeOrderNoticeHistory);
    }
}
