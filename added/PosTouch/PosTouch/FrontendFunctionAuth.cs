namespace PosTouch
{
    /// <summary>
    /// The cashier's front-end (till) rights, Cashier.AuthFrontend: None (0) is a cashier without till rights,
    /// who may not log in at the till (CashierLoginService).
    /// </summary>
    public static class FrontendFunctionAuth
    {
        public const int None = 0;
    }
}
