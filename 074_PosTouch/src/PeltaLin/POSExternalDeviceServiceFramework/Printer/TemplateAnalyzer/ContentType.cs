/*
 * Kinds of cell content, numbered from 1, so default(ContentType) equals 0 and matches no named
 * member.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
using BarcodeType = PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.BarcodeType;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum ContentType
    {
        Text = 1,
        Image = 2,
        Barcode = 3,
        QRCCode = 4
    }
}
