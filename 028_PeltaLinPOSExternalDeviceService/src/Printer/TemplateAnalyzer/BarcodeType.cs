/*
 * Lists receipt barcode symbologies as byte values 0 through 10, so each fits in one byte.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum BarcodeType : byte
    {
        UPC_A = 0,
        UPC_E = 1,
        EAN13 = 2,
        EAN8 = 3,
        CODE39 = 4,
        I25 = 5,
        CODEBAR = 6,
        CODE93 = 7,
        CODE128 = 8,
        CODE11 = 9,
        MSI = 10
    }
}
