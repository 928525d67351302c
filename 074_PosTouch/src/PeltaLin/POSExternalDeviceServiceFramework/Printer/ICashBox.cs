/*
 * Declares a parameterless OpenCashBox operation for devices that have a cash box.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public interface ICashBox
    {
        void OpenCashBox();
    }
}
