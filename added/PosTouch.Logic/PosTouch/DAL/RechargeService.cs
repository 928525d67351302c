using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.DAL
{
    /// <summary>
    /// 充值记录数据库操作: the till's recharge records (RechargeManager, CashierResultManagerEx), kept by the
    /// domain's recharge repository.
    /// </summary>
    internal static class RechargeService
    {
        private static IRechargeRepository Repository
        {
            get { return ObjectsContainer.GetObject<IRechargeRepository>(false); }
        }

        internal static bool AddRecharge(Recharge recharge)
        {
            return Repository.AddRecharge(recharge);
        }

        internal static bool ModifyRecharge(Recharge recharge)
        {
            return Repository.ModifyRecharge(recharge);
        }

        internal static bool DeleteRechargeById(long id)
        {
            return Repository.DeleteRechargeById(id);
        }

        /// <summary>The recharges the cashier took (removed once the hand-over has sent them).</summary>
        internal static bool DeleteRechargesByCashierId(long cashierId)
        {
            return Repository.DeleteByCashierId(cashierId);
        }
    }
}
