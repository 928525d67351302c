/*
 * A template cell holding text to write to an RFID tag; its content type is always Rfid, and Text
 * is fixed at construction.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public class RFIDCell : ITemplateCell
    {
        public ContentType ContentType { get { return POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.ContentType.Rfid; } }

        public string Text { get; private set; }

        public RFIDCell(string text)
        {
            this.Text = text;
        }
    }
}
