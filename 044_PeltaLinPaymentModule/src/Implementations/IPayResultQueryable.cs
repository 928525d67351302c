namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 可以查询支付结果的效果
    /// </summary>
    interface IPayResultQueryable
    {
        /// <summary>
        /// 查询支付结果
        /// </summary>
        /// <param name="msg">[输出参数]</param>
        /// <returns>若成功，则返回查询是否成功，否则返回空</returns>
        bool? QueryPayResult(out string msg);
    }
}
