namespace PeltaLin.Domain.Objects
{
    public static partial class BeverageDepositAuthPolicy
    {
        /// <summary>
        /// The right to take bottles out of a deposit (the beverage deposit module's take-out asks
        /// for it, a manager may grant it), like the create and edit checks.
        /// </summary>
        public static CashierAuthVerify TakeOutOrderVerify()
        {
            return new CashierAuthVerify(CashierAuthKey.TakeOutBeverageDepositOrder, true, 1L);
        }
    }
}
