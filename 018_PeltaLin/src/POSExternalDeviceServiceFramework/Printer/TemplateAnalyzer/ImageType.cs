/*
 * Image kinds: none, QR code, barcode, plain image and Dcimg.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum ImageType
    {
        None = 0,
        Qrc = 1,
        Barcode = 2,
        Img = 3,
        Dcimg = 4
    }
}
