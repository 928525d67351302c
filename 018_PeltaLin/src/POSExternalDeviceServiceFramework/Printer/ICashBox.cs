/*
 * Declares a single operation that opens the cash drawer.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 钱箱
    /// </summary>
    public interface ICashBox
    {
        void OpenCashBox();
    }
}
