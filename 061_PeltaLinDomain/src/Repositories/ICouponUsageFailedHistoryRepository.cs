using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Coupon uses that failed and are kept for sending again. Rows can be deleted by code, by id,
    /// or in bulk once they no longer need to be sent.
    /// </summary>
    public interface ICouponUsageFailedHistoryRepository
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="couponUsageFailedHistorys"></param>
        /// <returns></returns>
        bool Add(IEnumerable<CouponUsageFailedHistory> couponUsageFailedHistorys);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="couponCodes"></param>
        /// <returns></returns>
        bool Delete(IEnumerable<string> couponCodes);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">CouponUsageFailedHistory主键</param>
        /// <returns></returns>
        bool DeleteById(long id);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="couponCode">优惠券号</param>
        /// <returns></returns>
        bool Delete(string couponCode);
        /// <summary>
        /// 删除所有 SentState=1 的数据
        /// </summary>
        /// <returns></returns>
        bool DeleteNoNeedSentHistory();
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="couponUsageFailedHistory"></param>
        /// <returns></returns>
        bool Update(CouponUsageFailedHistory couponUsageFailedHistory);

        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        IEnumerable<CouponUsageFailedHistory> GetAll();
    }
}
