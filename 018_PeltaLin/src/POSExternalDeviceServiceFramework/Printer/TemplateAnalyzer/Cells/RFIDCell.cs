/*
 * Template cell reporting the Rfid content type and holding text fixed at construction, because
 * Text has a private setter.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public class RFIDCell : ITemplateCell
    {
        public RFIDCell(string text)
        {
            this.Text = text;
        }

        public ContentType ContentType
        {
            get { return ContentType.Rfid; }
        }

        public string Text { get; private set; }
    }
}
