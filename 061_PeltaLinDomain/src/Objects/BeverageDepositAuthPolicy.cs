/*
 * Supplies the cashier permission checks for beverage deposit orders, each a new CashierAuthVerify
 * built from a fixed auth key with 1L as its third argument.
 */
namespace PeltaLin.Domain.Objects
{
    public static partial class BeverageDepositAuthPolicy
    {
        public static CashierAuthVerify CreateOrderVerify()
        {
            return new CashierAuthVerify(CashierAuthKey.CreateBeverageDepositOrder, true, 1L);
        }

        public static CashierAuthVerify EditOrderVerify()
        {
            return new CashierAuthVerify(CashierAuthKey.EditBeverageDepositOrder, true, 1L);
        }

        /// <summary>
        /// The two request-order checks pass false as the second argument, where the create and
        /// edit checks pass true.
        /// </summary>
        public static CashierAuthVerify ApplyRequestVerify()
        {
            return new CashierAuthVerify(CashierAuthKey.ApplyBeverageDepositRequestOrder, false, 1L);
        }

        public static CashierAuthVerify ConfirmRequestVerify()
        {
            return new CashierAuthVerify(CashierAuthKey.ConfirmBeverageDepositRequestOrder, false, 1L);
        }
    }
}
