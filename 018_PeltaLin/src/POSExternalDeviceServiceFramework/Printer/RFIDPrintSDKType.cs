/*
 * RFID printer SDKs by numeric code, grouped in hundreds: 101 and 102 are the 203 and 300 dpi
 * variants of one family, as are 201 and 202, and 902 and 903 follow 901.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public enum RFIDPrintSDKType
    {
        [Infrastructure.Attributes.EnumDescription("汉印iT4R")]
        HPRT = 1,

        [Infrastructure.Attributes.EnumDescription("博思得打印机(203 dpi)")]
        PosketPrint_203dpi = 101,

        [Infrastructure.Attributes.EnumDescription("博思得打印机(300 dpi)")]
        PosketPrint_300dpi = 102,

        [Infrastructure.Attributes.EnumDescription("优博讯打印机(203dpi)")]
        UROVOPrinter_203dpi = 201,

        [Infrastructure.Attributes.EnumDescription("优博讯打印机(300dpi)")]
        UROVOPrinter_300dpi = 202,
        RFID_OZe6 = 301,
        RFID_GoodCome = 401,
        RFID_PrintParty = 501,
        PowerwayRFIDPrinter = 601,
        ITDAORFIDPrinter = 701,
        JunAlienRFIDPrinter = 801,
        BaoWeiService = 901,
        YYZ200 = 902,
        DQF = 903,
    }
}
