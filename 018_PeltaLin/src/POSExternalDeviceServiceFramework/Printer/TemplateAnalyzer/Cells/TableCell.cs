/*
 * Template cell reporting the Table content type and carrying an integer array of column widths.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    class TableCell: ITemplateCell
    {
        public int[] ColumnWidths { get; set; }

        public ContentType ContentType
        {
            get { return ContentType.Table; }
        }
    }
}
