using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 可扫码支付(包括扫码串固定支付)
    /// </summary>
    public interface IScanCodeCallable: IPaymentCallable
    {
        /// <summary>
        /// 设置收到的扫码码
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SetScanCode(string code, out string msg);
    }
}
