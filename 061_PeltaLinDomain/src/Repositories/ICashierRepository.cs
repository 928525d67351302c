/*
 * Declares the cashier lookups: by numeric uid, by cashier number, as a batch of uids, or all of
 * them. It also sets enable state and reads the current account's daily summary setting, and it
 * extends ICacheable.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICashierRepository : ICacheable
    {
        Cashier GetCashier(Int64 uid);
        /// <summary>
        /// 根据收营员的工号查询
        /// </summary>
        /// <param name="cashierNumber"></param>
        /// <returns></returns>
        Cashier GetCashier(string cashierNumber);

        /// <summary>
        /// enable is passed as an int rather than a bool, and the signature does not limit which
        /// values are accepted.
        /// </summary>
        bool SetCashierEnableState(long uid, int enable);

        List<Cashier> GetAllCashier();

        IEnumerable<Cashier> GetCashiers(IEnumerable<long> uids);

        /// <summary>
        /// 获取当前登录账号的设置，暂时用于查询当前账户是否开启每日结算推送
        /// </summary>
        /// <returns></returns>
        CashierDailySummaryConfig GetCashierDailySummaryConfig();
    }
}
