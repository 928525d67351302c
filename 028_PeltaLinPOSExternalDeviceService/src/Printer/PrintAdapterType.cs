/*
 * Values are explicit and not in declaration order: GDIPrinter is 7 and XpsPrinter is 10.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public enum PrintAdapterType
    {
        NetBarcodePrinter = 1,
        USBBarcodePrinter = 2,
        RawBarcodePrinter = 3,
        NetTicketPrinter = 4,
        USBTicketPrinter = 5,
        RawTicketPrinter = 6,
        XpsPrinter = 10,
        GDIPrinter = 7
    }
}
