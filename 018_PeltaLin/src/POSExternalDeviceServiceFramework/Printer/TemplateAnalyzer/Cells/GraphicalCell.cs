/*
 * Template cell whose content type is chosen by the caller at construction; it only holds a
 * rectangle, a color, a border width and a transform for other code to read.
 */
using System.Windows.Media;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    using System.Windows.Media;

    internal class GraphicalCell : ITemplateCell
    {
        public GraphicalCell(ContentType type)
        {
            this.ContentType = type;
        }

        /// <summary>
        /// Unlike most cells here, the content type has a public setter and can be changed after
        /// construction.
        /// </summary>
        public ContentType ContentType { get; set; }
        public RecF RecF { get; set; }
        public string ColorString { get; set; }
        public string BorderWidth { get; set; }
        public string Transform { get; set; }
    }
}
