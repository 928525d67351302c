namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices
{
    /// <summary>
    /// 银行操作类型。
    /// </summary>
    public enum TransactionType
    {
        /// <summary>
        /// Values are stored and exchanged as numbers, so keep each one.
        /// </summary>
        Consumption = 0,

        Cancel = 1,

        Refund = 2,

        RePrint = 3,

        CheckBalance = 4,

        SignIn = 5,

        Settlement = 6,

        RePrintStatements = 7,

        /// <summary>
        /// 撤销（当日交易作废）
        /// </summary>
        Void = 8,

        // Member the ticket module (063) names.
        PreAuthorizationCancel = 27001,
    }
}
