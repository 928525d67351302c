/*
 * Decides whether a template row is a product-name row to print at full width, and measures where
 * the name cell sits in its table. IsProductNameFullLineRow requires the provider flag, a
 * non-negative collection index and more than one child, then searches the first child at any
 * depth for a field the provider calls a product name. The column helpers fall back to whole-row
 * values when the element is not a table cell.
 */
using System.Collections.ObjectModel;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 商品名称整行共享判定。
    /// </summary>
    internal static class ProductNameFullLineHelper
    {
        public static bool IsEnabled(IProductNameFullLineProvider nameProvider)
        {
            return nameProvider != null && nameProvider.IsProductNameFullLine;
        }

        /// <summary>
        /// 行模板是否为"商品名称独占、行内其他字段全部隐藏"的商品名称行。
        /// 行内子元素多于1个、首个子元素任意深度存在商品名称字段且 CurrentCollectionIndex >= 0 即视为命中。
        /// </summary>
        public static bool IsProductNameFullLineRow(IProductNameFullLineProvider nameProvider,
                                                   TemplateBuildArgs args,
                                                   RowElement rowElem)
        {
            if (!IsEnabled(nameProvider)) return false;
            // A null args or a negative CurrentCollectionIndex rejects the row.
            if (args == null || args.CurrentCollectionIndex < 0) return false;
            ReadOnlyCollection<ElementBase> children = rowElem.Children;
            // Rows with zero or one child never match.
            if (children.Count <= 1) return false;
            return ContainsProductNameField(children[0], nameProvider);
        }

        public static bool ContainsProductNameField(ElementBase elem, IProductNameFullLineProvider nameProvider)
        {
            // Field elements are decided by the provider from their name; lists are searched
            // depth-first and stop at the first match; any other element type yields false.
            if (elem is FieldElement fieldElem)
            {
                return nameProvider.IsProductNameField(fieldElem.Name);
            }
            if (elem is ElementListBase elementList)
            {
                foreach (ElementBase child in elementList.Children)
                {
                    if (ContainsProductNameField(child, nameProvider)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 命中商品名称的 TableCellElement 起止列数；非表格场景回落为 1（整行宽度）。
        /// </summary>
        public static int GetNameColumnCount(ElementBase nameElem)
        {
            TableCellElement cellElem = nameElem as TableCellElement;
            if (cellElem == null) return 1;
            // Counts columns up to and including the cell, e.g. Index 2 gives 3.
            return cellElem.Index + 1;
        }

        /// <summary>
        /// 命中商品名称所在表格的列数（来自表格头 <c>ColumnWidths.Length</c>）。
        /// 缺失表格时回落为 1。
        /// </summary>
        public static int GetTableColumnCount(ElementBase nameElem)
        {
            TableCellElement cellElem = nameElem as TableCellElement;
            // A missing table or an empty width array falls back to one column.
            if (cellElem == null || cellElem.Table == null
                || cellElem.Table.ColumnWidths.Length == 0)
            {
                return 1;
            }
            return cellElem.Table.ColumnWidths.Length;
        }

        /// <summary>
        /// 命中商品名称单元格之前所有列宽度之和（未填值/0 的列不计入）。
        /// 非表格场景回落 0（名称从 X=0 起）。
        /// </summary>
        public static int GetLeadingColumnWidth(ElementBase elem)
        {
            TableCellElement cellElem = elem as TableCellElement;
            if (cellElem == null || cellElem.Table == null) return 0;
            int total = 0;
            int[] colWidths = cellElem.Table.ColumnWidths;
            int end = cellElem.Index;
            // Both bounds apply: e.g. widths [10, 0, 20, 30] with Index 3 give 10 + 20 = 30, and
            // an Index past the array sums every positive width.
            for (int i = 0; i < end && i < colWidths.Length; i++)
            {
                if (colWidths[i] > 0) total += colWidths[i];
            }
            return total;
        }
    }
}
