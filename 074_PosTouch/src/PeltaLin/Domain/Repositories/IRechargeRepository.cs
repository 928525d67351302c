/*
 * Declares recharge records scoped to a cashier: a delete, and a read bounded by login and logout
 * times.
 */
using PeltaLin.Domain.Objects.Orders;

namespace PeltaLin.Domain.Repositories
{
    using System;
    using System.Collections.Generic;

    public interface IRechargeRepository
    {
        bool DeleteByCashierId(long cashierId);
        IEnumerable<Recharge> GetRechargeByCashierId(long cashierId, DateTime loginTime, DateTime logoutTime);
    }
}
