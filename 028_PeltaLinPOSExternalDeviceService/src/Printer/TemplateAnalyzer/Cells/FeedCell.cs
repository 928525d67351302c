/*
 * A template cell of the feed kind that carries only a row count.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    class FeedCell : ITemplateCell
    {
        public int RowNumber { get; set; }

        public ContentType ContentType
        {
            get
            {
                return ContentType.Feed;
            }
        }
    }
}
