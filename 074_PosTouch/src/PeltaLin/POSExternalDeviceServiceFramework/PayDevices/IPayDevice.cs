namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices
{
    /// <summary>
    /// Enable is read-only here. The request and result types carry the transaction details.
    /// </summary>
    public interface IPayDevice
    {
        bool Enable { get; }

        bool CallDevice(PayDeviceRequest request, out PayDeviceResult result);
    }

    public enum PayDeviceEntryType
    {
        UnionPay = 0,

        PrepaidCard = 1,

        ControllingCompanyPrepaidCard = 2,

    }

    /// <summary>
    /// Values do not follow declaration order: GMC_TK is 1 and GMC_K is 4. Go by number, not by
    /// position.
    /// </summary>
    public enum PayDeviceType
    {
        /// <summary>
        /// 银联支付
        /// </summary>
        GMC = 0,
        /// <summary>
        /// 计联卡支付
        /// </summary>
        JLK = 2,
        /// <summary>
        /// 计联卡积分查询
        /// </summary>
        JLK_JF = 3,
        GMC_K = 4,
        /// <summary>
        /// 给一简
        /// </summary>
        GMC_TK = 1,
        /// <summary>
        /// 邦软扫码枪支付
        /// </summary>
        GMC_ABCSoftPos = 5,
        LKLPay = 6,
        AllinPay = 7,
        CBCPOS = 8,
        /// <summary>
        /// 银联WIFI机支付
        /// </summary>
        GMC_MISPOS = 9,

    }

    /// <summary>
    /// Because Consumption is 0, an unset TransactionType defaults to it.
    /// </summary>
    public enum TransactionType
    {
        Consumption = 0,

        /// <summary>
        /// 撤销
        /// </summary>
        Cancel = 1,

        /// <summary>
        /// 退货
        /// </summary>
        Refund = 2,

        /// <summary>
        /// 补打印
        /// </summary>
        RePrint = 3,

        /// <summary>
        /// 电子现金余额(余额查询)
        /// </summary>
        CheckBalance = 4,

        /// <summary>
        /// 签到
        /// </summary>
        SignIn = 5,

        /// <summary>
        /// 结算
        /// </summary>
        Settlement = 6,

        /// <summary>
        /// 重印对账单
        /// </summary>
        RePrintStatements = 7,
    }
}
