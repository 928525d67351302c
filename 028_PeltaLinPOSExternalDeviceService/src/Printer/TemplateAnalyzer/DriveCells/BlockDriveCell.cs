/*
 * Base for the block-level elements of the driven print document: it holds the box attributes
 * shared by rows, lines, sections and tables, fills them from a template attribute list, and
 * styles the WPF Block a subclass builds. Subclasses supply the bare block through
 * CreateBlockElement, and Create then applies border, a black border brush, line height,
 * alignment, padding and margin. CreateTableRow lets any block fill a whole row when it sits
 * inside a table.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using wpf = System.Windows;
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 块元素
    /// </summary>
    public abstract class BlockDriveCell : IDriveAttributeContainer
    {
        protected BlockDriveCell()
        { }

        /// <summary>
        /// 外部边距
        /// </summary>
        public DriveBlockMargin Margin { get; set; } = new DriveBlockMargin();
        /// <summary>
        /// 内部边距
        /// </summary>
        public DriveBlockMargin Padding { get; set; } = new DriveBlockMargin();
        /// <summary>
        /// 边框尺寸
        /// </summary>
        public DriveBorderSize BorderSize { get; set; } = new DriveBorderSize();
        /// <summary>
        /// 行高
        /// </summary>
        public int LineHeight { get; set; } = 16;
        /// <summary>
        /// 对齐方式
        /// </summary>
        public ElementAlign Align { get; set; } = ElementAlign.Left;

        protected abstract Block CreateBlockElement();
        /// <summary>
        /// Reads the array as left, top, right, bottom, so it needs at least four entries;
        /// {2,4,2,0} gives Left 2, Top 4, Right 2, Bottom 0.
        /// </summary>
        private DriveBlockMargin CreateMargin(int[] margin)
        {
            return new DriveBlockMargin
            {
                Left = margin[0],
                Top = margin[1],
                Right = margin[2],
                Bottom = margin[3],
            };
        }
        /// <summary>
        /// Assigns references, so both cells then share the same Margin, Padding and BorderSize
        /// objects and a later change to one object's fields shows in both.
        /// </summary>
        public void CopyAttributesTo(BlockDriveCell other)
        {
            other.Margin = this.Margin;
            other.Padding = this.Padding;
            other.BorderSize = this.BorderSize;
            other.LineHeight = this.LineHeight;
            other.Align = this.Align;
        }
        /// <summary>
        /// Only attributes the list actually carries override the defaults: null arrays, a line
        /// height of 0 or less and an Align of 0 keep the current value. Borders from a template
        /// always get the Full style.
        /// </summary>
        protected virtual void OnAssignAttributesFrom(TemplateAttributeList attrs)
        {
            if (attrs.Margin != null) this.Margin = this.CreateMargin(attrs.Margin);
            if (attrs.Padding != null) this.Padding = this.CreateMargin(attrs.Padding);
            if (attrs.Borders != null) this.BorderSize = new DriveBorderSize { Left = attrs.Borders[0], Top = attrs.Borders[1], Right = attrs.Borders[2], Bottom = attrs.Borders[3], Style = DriveBorderStyle.Full };
            if (attrs.LineHeight > 0) this.LineHeight = attrs.LineHeight;
            if (attrs.Align != 0) this.Align = attrs.Align;
        }
        /// <summary>
        /// Goes through the virtual hook so subclasses can read extra attributes.
        /// </summary>
        public void AssignAttributesFrom(TemplateAttributeList attrs)
        {
            this.OnAssignAttributesFrom(attrs);
        }
        public virtual Block Create()
        {
            // The subclass builds its block first so the styling below lands on it; LineDriveRow
            // overrides Create and skips these steps.
            var block = this.CreateBlockElement();
            block.BorderThickness = this.BorderSize.ToThickness();
            block.BorderBrush = System.Windows.Media.Brushes.Black;
            block.LineHeight = this.LineHeight;
            block.TextAlignment = this.GetTextAlignment();
            block.Padding = Padding.ToThickness();
            block.Margin = this.Margin.ToThickness();
            return block;
        }

        /// <summary>
        /// The block sits in one cell whose ColumnSpan equals the table's column count, so the
        /// table's columns must already exist when this is called.
        /// </summary>
        public virtual TableRow CreateTableRow(Table table)
        {
            var row = new TableRow();
            var block = this.Create();
            var cell = new TableCell(block);
            cell.ColumnSpan = table.Columns.Count;
            row.Cells.Add(cell);
            return row;
        }

        /// <summary>
        /// Any Align value not listed prints left-aligned.
        /// </summary>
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
    }
}
