namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Value of Cashier.LimitProductAuth: Limit (1) restricts the cashier to the categories and products
    /// granted in cashierProductAuth (033 CategoryService compares LimitProductAuth == 1).
    /// </summary>
    public enum CashierLimitProductAuth
    {
        Limit = 1
    }
}
