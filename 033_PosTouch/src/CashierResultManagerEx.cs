/*
 * Deletes a cashier result by its id and, only when that succeeds, deletes the recharges recorded
 * for the cashier, returning whether the first delete worked.
 */
namespace PosTouch
{
    using PeltaLin.Domain.Objects;
    using PosTouch.DAL;

    internal static class CashierResultManagerEx
    {
        internal static bool DeleteCashierResultByCashierId(long cashierId, long cResultId)
        {
            bool flag = CashierResultService.DeleteCashierResultById(cResultId);
            if (flag)
            {
                RechargeService.DeleteRechargesByCashierId(cashierId);
            }
            return flag;
        }
    }
}
