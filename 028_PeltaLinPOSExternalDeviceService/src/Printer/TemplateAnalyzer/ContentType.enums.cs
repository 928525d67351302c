/*
 * Kinds of content a template cell holds, numbered from 1.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum ContentType
    {
        Text = 1,
        Image = 2,
        Barcode = 3,
        QRCCode = 4,
        Feed = 5
    }
}
