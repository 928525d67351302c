namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 优惠券
    /// </summary>
    public interface ICouponInput
    {
        /// <summary>
        /// 格式化扫码枪的扫码
        /// </summary>
        /// <param name="code"></param>
        /// <returns>格式化后的code</returns>
        string ScanCodeFormat(string code);
    }
}
