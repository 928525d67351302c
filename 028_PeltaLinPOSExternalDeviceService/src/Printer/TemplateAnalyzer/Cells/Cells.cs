/*
 * Plain data holders for parsed template cells, each implementing ITemplateCell and reporting its
 * kind through ContentType. GraphicalCell and LineCell also carry a RecF bounds value plus colour,
 * border width and transform kept as unparsed strings, while TableCell and TableColCell hold only
 * column widths or a padding.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    /// <summary>
    /// 图形Cell
    /// </summary>
    internal class GraphicalCell : ITemplateCell
    {
        /// <summary>
        /// The given kind is stored as is, and the public setter lets callers reassign it later.
        /// </summary>
        public GraphicalCell(ContentType type)
        {
            this.ContentType = type;
        }
        public ContentType ContentType { get; set; }

        public PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells.RecF RecF { get; set; }

        public string ColorString { get; set; }
        public string BorderWidth { get; set; }
        public string Transform { get; set; }
    }

    /// <summary>
    /// 线条单元信息类
    /// </summary>
    internal class LineCell : ITemplateCell
    {
        /// <summary>
        /// 线条使用的分隔符，*、=、-
        /// </summary>
        public string SpliterChars { get; set; }
        /// <summary>
        /// 线条宽度，字符串个数，这个是等宽字体时占据的字符宽度
        /// </summary>
        public int CharNumber { get; set; }
        /// <summary>
        /// Fixed to Line with no setter, so unlike GraphicalCell this kind cannot change after
        /// construction.
        /// </summary>
        public ContentType ContentType
        {
            get
            {
                return ContentType.Line;
            }
        }

        public PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells.RecF RecF { get; set; }

        public string ColorString { get; set; }
        public string BorderWidth { get; set; }
        public string Transform { get; set; }
    }

    /// <summary>
    /// 表格，实际是底线
    /// </summary>
    internal class TableCell : ITemplateCell
    {
        /// <summary>
        /// Widths per column; neither their count nor their sum is checked here.
        /// </summary>
        public int[] ColumnWidths { get; set; }
        public ContentType ContentType
        {
            get
            {
                return ContentType.Table;
            }
        }
    }

    /// <summary>
    /// 表格列
    /// </summary>
    internal class TableColCell : ITemplateCell
    {
        public int Padding { get; set; }
        public ContentType ContentType
        {
            get
            {
                return ContentType.TableCol;
            }
        }
    }
}
