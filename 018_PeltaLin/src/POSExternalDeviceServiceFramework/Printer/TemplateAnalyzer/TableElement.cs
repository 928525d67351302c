/*
 * Table structure for templates. A TableElement carries per-column widths and optionally the table
 * it is nested in, and accepts whole-row children. A TableCellElement points back to its table and
 * a column index, takes only inline items, and reads its width from the table's array.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TableElement : ElementListBase, IWholeRowElement, IAllowAttributeElement
    {
        private TableElement parentTable;
        private int[] columnWidths;
        private TemplateAttributeList attributeList=new TemplateAttributeList();
        public TableElement(TableElement parentTable, int[] columnWidths) {
            this.parentTable = parentTable;
            this.columnWidths = columnWidths;
        }

        public TableElement ParentTable {
            get { return parentTable; }
        }
        public int[] ColumnWidths {
            get { return columnWidths; }
        }

        public TemplateAttributeList AttributeList {
            get { return attributeList; }
        }

        protected override bool AllowItem(ElementBase item) {
            return item is IWholeRowElement;
        }
    }
    public class TableCellElement : ElementListBase
    {
        private TableElement table;
        private int index;
        public TableCellElement(TableElement table, int index) {
            this.table = table;
            this.index = index;
        }
        public TableElement Table {
            get { return table; }
        }
        public int Index {
            get { return index; }
        }
        public int Width {
            get { 
                // The index must fall within ColumnWidths. With widths {10, 20}, index 1 gives 20
                // and index 2 throws IndexOutOfRangeException.
                return table.ColumnWidths[index] ;
            }
        }
        protected override bool AllowItem(ElementBase item) {
            return !(item is IWholeRowElement);
        }
    }
}
