/*
 * Builds a WPF Table from column widths and rows. Each width becomes a star-sized column
 * proportional to its share of the total. Each row in Rows is converted with CreateTableRow and
 * placed in a single row group.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Windows.Documents;
using System.Windows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;

    /// <summary>
    /// 表示表格
    /// </summary>
    [RequiredAttributes()]
    public class TableDriveCell : BlockDriveCell, IDriveCell
    {
        private List<BlockDriveCell> rows = new List<BlockDriveCell>();

        public int[] ColumnWidths { get; set; }

        public List<BlockDriveCell> Rows
        {
            get { return this.rows; }
        }

        public DriveCellType CellType
        {
            get { return DriveCellType.Table; }
        }

        protected override Block CreateBlockElement()
        {
            Table table = new Table();
            // ColumnWidths must be set before building. Example: widths {2, 1, 1} total 4 and give
            // 0.5*, 0.25* and 0.25*, which WPF treats the same as 2*, 1*, 1*.
            int totalWidth = this.ColumnWidths.Sum();
            foreach (int num in this.ColumnWidths)
            {
                table.Columns.Add(new TableColumn()
                {
                    Width = new GridLength((double)num / (double)totalWidth, GridUnitType.Star)
                });
            }
            TableRowGroup rowGroup = new TableRowGroup();
            table.RowGroups.Add(rowGroup);
            foreach (var row in this.Rows)
            {
                // Rows are added in list order, and each one receives the table being built.
                rowGroup.Rows.Add(row.CreateTableRow(table));
            }

            return table;
        }
    }
}
