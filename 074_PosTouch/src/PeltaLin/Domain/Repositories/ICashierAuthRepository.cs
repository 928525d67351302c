using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 操作员权限仓库
    /// </summary>
    public interface ICashierAuthRepository
    {
        /// <summary>
        /// 添加操作员权限
        /// </summary>
        /// <param name="cashierAuth"></param>
        /// <returns></returns>
        bool AddCashierAuth(CashierAuth cashierAuth);

        /// <summary>
        /// 批量添加操作员权限
        /// </summary>
        /// <param name="cashierAuthList"></param>
        /// <returns></returns>
        bool AddCashierAuthList(List<CashierAuth> cashierAuthList);

        /// <summary>
        /// 删除操作员权限
        /// </summary>
        /// <param name="cashierAuth"></param>
        /// <returns></returns>
        bool DeleteCashierAuth(CashierAuth cashierAuth);

        /// <summary>
        /// 根据UID 删除操作员权限
        /// </summary>
        /// <param name="uId"></param>
        /// <returns></returns>
        bool DeleteCashierAuthByUId(long uId);

        /// <summary>
        /// 根据操作员编码 删除权限
        /// </summary>
        /// <param name="cashierId">操作员UID</param>
        /// <returns></returns>
        bool DeleteAuthByCashierId(long cashierId);

        /// <summary>
        /// 更新操作员权限
        /// </summary>
        /// <param name="cashierAuth"></param>
        /// <returns></returns>
        bool ModifyCashierAuth(CashierAuth cashierAuth);

        /// <summary>
        /// 批量更新操作员权限
        /// </summary>
        /// <param name="cashierAuthList"></param>
        /// <returns></returns>
        bool ModifyCashierAuths(List<CashierAuth> cashierAuthList);

        /// <summary>
        /// 获取所有的操作员权限
        /// </summary>
        /// <returns></returns>
        IEnumerable<CashierAuth> GetAllCashierAuthes();

        /// <summary>
        /// 分页获取操作员权限
        /// </summary>
        /// <param name="recordCount"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        IEnumerable<CashierAuth> GetCashierAuthListPager(ref int recordCount, int pageIndex, int pageSize);

        /// <summary>
        /// 根据UID 获取操作员权限
        /// </summary>
        /// <param name="uId"></param>
        /// <returns></returns>
        CashierAuth GetCashierAuthByUId(long uId);

        /// <summary>
        /// 根据操作员ID 获取操作员权限
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        Dictionary<long, CashierAuth> GetAuthByCashierId(long cashierId);

        /// <summary>
        /// 根据操作员ID 从数据库获取操作员权限
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        Dictionary<long, CashierAuth> GetAuthByCashierIdFromDb(long cashierId);

        /// <summary>
        /// Reloads the cached permissions of one cashier; call after changing that cashier's
        /// permissions so GetAuthByCashierId, which may read the cache, matches
        /// GetAuthByCashierIdFromDb.
        /// </summary>
        void RefreshCache(long cashierId);
    }
}
