/*
 * Table cell in the drive-cell model that turns itself into a WPF TableCell. It copies ColumnSpan
 * and builds one Paragraph with the row's line height, alignment, padding and margin. It then
 * appends one inline from each child cell.
 */
using System;
using System.Linq;
using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 表格中的单元格
    /// </summary>
    public class TableCellInfo : DriveRow, IDriveCell
    {
        /// <summary>
        /// 获取或设置跨列数
        /// </summary>
        public int ColumnSpan { get; set; } = 1;

        public DriveCellType CellType
        {
            get { return DriveCellType.TableCell; }
        }

        /// <summary>
        /// Any Align other than Right or Center, Left included, maps to left alignment.
        /// </summary>
        private System.Windows.TextAlignment GetTextAlignment()
        {
            switch (this.Align)
            {
                default:
                    return System.Windows.TextAlignment.Left;
                case ElementAlign.Right:
                    return System.Windows.TextAlignment.Right;
                case ElementAlign.Center:
                    return System.Windows.TextAlignment.Center;
            }
        }

        internal TableCell GetCell()
        {
            TableCell cell = new TableCell();
            cell.ColumnSpan = this.ColumnSpan;
            Paragraph paragraph = new Paragraph();
            paragraph.LineHeight = this.LineHeight;
            paragraph.TextAlignment = this.GetTextAlignment();
            paragraph.Padding = this.Padding.ToThickness();
            paragraph.Margin = this.Margin.ToThickness();
            // Every child in Cells must implement ITextElement; otherwise the as-cast gives null
            // and the GetInline call throws.
            foreach (IDriveCell element in Cells)
            {
                ITextElement drive = element as ITextElement;
                paragraph.Inlines.Add(drive.GetInline());
                // The shared paragraph is added to the cell once, on the first child. With no
                // children, the cell has no blocks at all.
                if (!cell.Blocks.Contains(paragraph))
                {
                    cell.Blocks.Add(paragraph);
                }
            }

            return cell;
        }
    }
}
