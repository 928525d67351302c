/*
 * Declares two operation values, Retry and Ignore, with fixed numbers.
 */
namespace PeltaLin.HostService.ViewModels.Setting
{
    public enum PrintHistoryOperateType
    {
        /// <summary>
        /// Zero is the enum default, so an unset value means Retry.
        /// </summary>
        Retry = 0x0,
        Ignore = 0x1,
    }
}
