using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Shift handover results per cashier.
    /// </summary>
    public interface ICashierResultRepository
    {
        /// <summary>
        /// 获取指定操作员最后一条交接信息
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        CashierResult GetLastCashierResultByCashierId(long cashierId);

        /// <summary>
        /// 添加操作员交接结果
        /// </summary>
        /// <param name="cashierResult"></param>
        /// <returns></returns>
        bool Add(CashierResult cashierResult);

        /// <summary>
        /// 修改操作员交接结果
        /// </summary>
        /// <param name="cashierResult"></param>
        /// <returns></returns>
        bool Modify(CashierResult cashierResult);

        /// <summary>
        /// 根据主键Id（交接记录表自增id）来删除操作员交接结果
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool DeleteById(long id);
    }
}
