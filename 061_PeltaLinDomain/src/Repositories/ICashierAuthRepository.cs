using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Cashier rights as stored rows. It is cacheable, so the GetAuthByCashierId reads may come
    /// from a cache, while GetAuthByCashierIdFromDb reads the database itself; call RefreshCache
    /// for a cashier after changing that cashier's rights.
    /// </summary>
    public interface ICashierAuthRepository : ICacheable
    {
        /// <summary>
        /// 添加收银员权限
        /// </summary>
        /// <param name="cashierAuth"></param>
        /// <returns></returns>
        bool AddCashierAuth(CashierAuth cashierAuth);

        /// <summary>
        /// 添加多个收银员权限
        /// </summary>
        /// <param name="cashierAuthList"></param>
        /// <returns></returns>
        bool AddCashierAuthList(List<CashierAuth> cashierAuthList);

        /// <summary>
        /// 删除收银员权限
        /// </summary>
        /// <param name="cashierAuth"></param>
        /// <returns></returns>
        bool DeleteCashierAuth(CashierAuth cashierAuth);

        /// <summary>
        /// 根据Uid删除收银员权限
        /// </summary>
        /// <param name="uId"></param>
        /// <returns></returns>
        bool DeleteCashierAuthByUId(Int64 uId);

        /// <summary>
        /// 根据收银员删除收银员权限
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        bool DeleteAuthByCashierId(Int64 cashierId);

        /// <summary>
        /// 修改收银员权限
        /// </summary>
        /// <param name="cashierAuth"></param>
        /// <returns></returns>
        bool ModifyCashierAuth(CashierAuth cashierAuth);

        /// <summary>
        /// 修改多个收银员权限
        /// </summary>
        /// <param name="cashierAuthList"></param>
        /// <returns></returns>
        bool ModifyCashierAuths(List<CashierAuth> cashierAuthList);

        /// <summary>
        /// 获取所有收银员权限集合
        /// </summary>
        /// <returns></returns>
        IEnumerable<CashierAuth> GetAllCashierAuthes();

        /// <summary>
        /// 分页加载
        /// </summary>
        /// <param name="recordCount"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        IEnumerable<CashierAuth> GetCashierAuthListPager(ref int recordCount, int pageIndex, int pageSize);

        /// <summary>
        /// 根据Uid查询
        /// </summary>
        /// <param name="uId"></param>
        /// <returns></returns>
        CashierAuth GetCashierAuthByUId(Int64 uId);

        /// <summary>
        /// 根据收银员查询
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        Dictionary<long, CashierAuth> GetAuthByCashierId(Int64 cashierId);

        /// <summary>
        /// 从数据库读取收银员授权
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        Dictionary<long, CashierAuth> GetAuthByCashierIdFromDb(Int64 cashierId);

        /// <summary>
        /// 刷新缓存
        /// </summary>
        /// <param name="cashierId"></param>
        void RefreshCache(Int64 cashierId);

        /// <summary>
        /// 获取该收银员具有产品权限的Uid集合
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        IEnumerable<long> GetCashierProductAuth(Int64 cashierId);
    }
}
