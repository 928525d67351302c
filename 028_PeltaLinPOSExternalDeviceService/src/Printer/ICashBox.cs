/*
 * Declares a single operation for opening a cash box.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public interface ICashBox
    {
        void OpenCashBox();
    }
}
