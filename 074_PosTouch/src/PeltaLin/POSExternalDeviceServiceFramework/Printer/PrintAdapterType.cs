/*
 * Printer kinds with explicit values 1 to 6, so the default value 0 names no member.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印机类型。
    /// 提供类型给客户端，展示对应机型的打印机设置界面。
    /// </summary>
    public enum PrintAdapterType
    {
        NetBarcodePrinter = 1,
        USBBarcodePrinter = 2,
        RawBarcodePrinter = 3,
        NetTicketPrinter = 4,
        USBTicketPrinter = 5,
        RawTicketPrinter = 6,
    }
}
