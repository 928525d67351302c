/*
 * Barcode symbologies as consecutive byte codes, from UPC_A at 0x00 to MSI at 0x0a.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum BarcodeType : byte
    {
        UPC_A = 0x00,
        UPC_E = 0x01,
        EAN13 = 0x02,
        EAN8 = 0x03,
        CODE39 = 0x04,
        I25 = 0x05,
        CODEBAR = 0x06,
        CODE93 = 0x07,
        CODE128 = 0x08,
        CODE11 = 0x09,
        /// <summary>
        /// 0x0a is decimal 10, the eleventh symbology.
        /// </summary>
        MSI = 0x0a
    }
}
