/*
 * Template cell that reports the Feed content type and carries a number of paper rows to feed.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    class FeedCell : ITemplateCell
    {
        /// <summary>
        /// 进纸行数
        /// </summary>
        public int RowNumber { get; set; }


        public ContentType ContentType
        {
            get { return ContentType.Feed; }
        }
    }
}
