/*
 * Stores recharge records for a cashier and reads charge-rule gift items and customer categories.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IRechargeRepository
    {
        bool DeleteByCashierId(long cashierId);

        /// <summary>
        /// The file has no using System, so loginTime and logoutTime are written as
        /// System.DateTime.
        /// </summary>
        IEnumerable<Recharge> GetRechargeByCashierId(long cashierId, System.DateTime loginTime, System.DateTime logoutTime);

        List<ChargeRuleGiftItem> GetByChargeRuleUid(long chargeRuleUid);

        bool DeleteRechargeById(long id);

        List<long> GetCustomerCategoryByChargeRuleUid(long chargeRuleUid);

        bool AddRecharge(Recharge recharge);

        bool ModifyRecharge(Recharge recharge);
    }
}
