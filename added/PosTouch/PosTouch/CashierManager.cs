using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// The till's cashiers as the screens look them up (the restaurant order detail names the cashier who
    /// ordered a batch): read from the till's cashier table.
    /// </summary>
    public static class CashierManager
    {
        /// <summary>
        /// The cashier of the uid (soft-deleted ones too), or null.
        /// </summary>
        public static Cashier GetCashierByUId(long uId)
        {
            return CashierService.GetCashierByUId(uId);
        }
    }
}
