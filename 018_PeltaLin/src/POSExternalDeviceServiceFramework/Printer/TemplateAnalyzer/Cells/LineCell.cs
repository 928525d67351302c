/*
 * Template cell reporting the Line content type; it only carries separator characters, a character
 * count, a rectangle, a color, a border width and a transform for other code to read.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    class LineCell : ITemplateCell
    {
        public string SpliterChars { get; set; }

        public int CharNumber { get; set; }

        public ContentType ContentType
        {
            get { return ContentType.Line; }
        }

        public RecF RecF { get; set; }

        public string ColorString { get; set; }
        public string BorderWidth { get; set; }

        public string Transform { get; set; }
    }
}
