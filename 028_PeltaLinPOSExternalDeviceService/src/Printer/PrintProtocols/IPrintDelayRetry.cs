/*
 * Lets a print step report how many milliseconds to wait before the next retry.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public interface IPrintDelayRetry
    {
        /// <summary>
        /// 延时后尝试的毫秒数
        /// </summary>
        int NextRetryMilliseconds { get; }
    }
}
