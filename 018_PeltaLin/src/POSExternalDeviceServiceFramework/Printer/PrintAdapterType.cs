/*
 * Kinds of print adapter by numeric code: the first members carry explicit values 1 to 19, not in
 * declaration order, and later ones are implicit.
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
        /// <summary>
        /// Holds 10 though declared before 7, 8 and 9; explicit values make the declaration order
        /// irrelevant.
        /// </summary>
        XpsPrinter = 10,//xps打印支持打印时间比较长的行为 需要调整时间
        GDIPrinter = 7,
        TicketGDIPrinter = 8,
        RFIDPrinter = 9,
        CloudPrinter = 11,
        SerialTicketPrinter = 12,
        ParallelTicketPrinter = 13,
        AutoSerialParallelTicketPrinter = 14,
        IDPrinter = 15,
        Win32Printer = 16,
        RfidPrinterSdk = 17,
        SDKRFIDPrinter = 18,
        Buffalo = 19,
        /// <summary>
        /// Implicit from here: 20 after Buffalo, rising by one to KitchenLabeler at 35, so
        /// inserting a member shifts every later value.
        /// </summary>
        FeieCloudPrinter,
        NetPrinter,
        RawPrinter,
        StarCloudPrinter,
        UsbPrinter,
        XprinterCloudPrinter,
        WinPrinter,
        TcpIpESCPort9100,
        QJMotherBoard,
        TcpIpRawPort9100,
        TcpIpESCPort9101,
        QJWiFiLong,
        QJWiFi,
        QJMotherBoardAndTPrint,
        Labeler,
        KitchenLabeler,
        Printer = 34001,
        SharedPrinter = 34002,
        /// <summary>
        /// The implicit member declared after this one takes 34004.
        /// </summary>
        PosOpen = 34003,
        // 061's PrintDataProvider: Windows driver RFID printing over the raw ticket printers (wt-i38c).
        WindowsDriveRFIDPrintAdapter,
    }
}
