/*
 * Template cell reporting the TableCol content type and carrying an integer padding value.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    class TableColCell : ITemplateCell
    {
        public int Padding { get; set; }

        public ContentType ContentType
        {
            get { return ContentType.TableCol; }
        }
    }
}
