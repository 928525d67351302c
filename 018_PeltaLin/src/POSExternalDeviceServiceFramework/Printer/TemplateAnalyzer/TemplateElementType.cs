/*
 * Kinds of template element, including two text variants for double-tall and double-tall-wide
 * output.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum TemplateElementType
    {
        Image = 0,
        QRCode = 1,
        Barcode = 2,
        Text = 3,
        Feed = 4,
        DoubleTallText = 5,
        DoubleTallWideText = 6
    }
}
