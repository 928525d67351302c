/*
 * Table blocks. TableDriveCell builds a WPF Table whose columns share the width in proportion to
 * ColumnWidths, then asks each row for a TableRow: DriveRow rows give one cell per TableCellInfo
 * child, while other blocks span all columns. TableCellInfo is a DriveRow that becomes a single
 * table cell holding one paragraph of its text inlines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 表格块元素
    /// </summary>
    public class TableDriveCell : BlockDriveCell, IDriveCell
    {
        /// <summary>
        /// 各列宽数
        /// </summary>
        public int[] ColumnWidths { get; set; }

        public List<BlockDriveCell> Rows
        {
            get { return this.rows; }
        }
        private List<BlockDriveCell> rows = new List<BlockDriveCell>();
        public DriveCellType CellType
        {
            get
            {
                return DriveCellType.Table;
            }
        }
        protected override Block CreateBlockElement()
        {
            var table = new Table();
            // Each column gets a star width of its share of the sum, e.g. {2,1,1} sums to 4 and
            // gives 0.5, 0.25 and 0.25 star, the same 2:1:1 ratio. ColumnWidths must be set before
            // Create.
            var wSum = this.ColumnWidths.Sum();
            foreach (var width in this.ColumnWidths)
            {
                table.Columns.Add(new TableColumn { Width = new GridLength((double)width / wSum, GridUnitType.Star) });
            }
            var group = new TableRowGroup();
            table.RowGroups.Add(group);
            // Columns are added before the rows because a non-DriveRow block reads
            // table.Columns.Count for its span.
            foreach (var row in this.Rows)
            {
                group.Rows.Add(row.CreateTableRow(table));
            }
            return table;
        }
    }
    public class TableCellInfo : DriveRow, IDriveCell
    {
        /// <summary>
        /// Number of table columns this cell covers, 1 unless set.
        /// </summary>
        public int ColumnSpan { get; set; } = 1;



        public DriveCellType CellType
        {
            get
            {
                return DriveCellType.TableCell;
            }
        }
        private TextAlignment GetTextAlignment()
        {
            switch (this.Align)
            {
                case ElementAlign.Left:
                    return TextAlignment.Left;
                case ElementAlign.Center:
                    return TextAlignment.Center;
                case ElementAlign.Right:
                    return TextAlignment.Right;
                default:
                    return TextAlignment.Left;
            }
        }
        /// <summary>
        /// Builds the cell directly instead of through Create, applying line height, alignment,
        /// padding and margin to the paragraph. The paragraph is added to the cell once, on the
        /// first child, and later children only append inlines to it; every child must be an
        /// ITextElement, and with no children the cell holds no paragraph.
        /// </summary>
        internal System.Windows.Documents.TableCell GetCell()
        {
            var cell = new TableCell();
            cell.ColumnSpan = this.ColumnSpan;
            var paragraph = new Paragraph();
            paragraph.LineHeight = this.LineHeight;
            paragraph.TextAlignment = this.GetTextAlignment();
            paragraph.Padding = Padding.ToThickness();
            paragraph.Margin = this.Margin.ToThickness();
            var first = false;
            foreach (var cell1 in this.Cells)
            {
                var t = cell1 as ITextElement;
                paragraph.Inlines.Add(t.GetInline());
                if (!first)
                {
                    cell.Blocks.Add(paragraph);
                    first = true;
                }
            }
            return cell;
        }
    }

}
