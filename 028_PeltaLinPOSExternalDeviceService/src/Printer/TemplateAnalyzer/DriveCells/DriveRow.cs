/*
 * A row of inline cells rendered as one block. If any cell is an ImageDriveCell, the row becomes a
 * container holding only the first such image and the other cells are left out; otherwise each
 * cell implementing ITextElement adds an inline to one paragraph.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 驱动行集合
    /// </summary>
    public class DriveRow : BlockDriveCell
    {
        /// <summary>
        /// 单元集合
        /// </summary>
        public List<IDriveCell> Cells
        {
            get { return this.cells; }
        }
        private List<IDriveCell> cells = new List<IDriveCell>();
        /// <inheritdoc />
        protected override Block CreateBlockElement()
        {
            // The check covers subclasses too, so a barcode or QR code cell also turns the whole
            // row into an image block.
            var imageCell = this.Cells.FirstOrDefault(o => o is ImageDriveCell);
            Block block;
            if (imageCell != null)
            {
                var bu = new BlockUIContainer();
                var i = imageCell as IImageElement;
                bu.Child = (UIElement)i.GetImage();
                block = bu;
            }
            else
            {
                var paragraph = new Paragraph();
                foreach (var cell in this.Cells)
                {
                    var t = cell as ITextElement;
                    if (t != null) paragraph.Inlines.Add(t.GetInline());
                }
                block = paragraph;
            }
            return block;
        }

        /// <summary>
        /// Replaces the base full-width wrap: each TableCellInfo child becomes its own table cell
        /// and other children add nothing.
        /// </summary>
        public override TableRow CreateTableRow(Table table)
        {
            var row = new TableRow();
            foreach (var cell in this.Cells)
            {
                var t = cell as TableCellInfo;
                if (t != null)
                {
                    row.Cells.Add(t.GetCell());
                }
            }
            return row;
        }
    }
}
