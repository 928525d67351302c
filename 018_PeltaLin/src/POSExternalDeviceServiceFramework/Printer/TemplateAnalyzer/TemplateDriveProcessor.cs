/*
 * Turns a parsed text print template and a data model into a tree of drive cells, then wraps it in
 * a PeltalinPrintDocument. GetPeltalinPrintDocument lets the provider adjust the template, parses
 * it and converts the element tree to rows at once. It then registers CreateFlowDocuments so the
 * WPF flow document is built from those rows on an STA thread only when first requested. ParseRows
 * recursively walks block elements (rows, repeating item lists, tables), and ParseElement handles
 * the inline elements of one row. A per-element visibility flag, merged by CombineFieldFlag,
 * decides whether a row is dropped, while TemplateBuildArgs carries the element stack and the
 * current list-item state through the whole walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateDriveProcessor : ITemplateProcessor
    {
        #region ITemplateProcessor 成员

        /// <summary>
        /// The reader must also implement IPrinterInfoProvider, or the first cast throws
        /// InvalidCastException. CheckTemplate may replace the template through ref before parsing,
        /// so the parser, the rows and InputTemplate all see the adjusted text.
        /// </summary>
        public PeltalinPrintDocument GetPeltalinPrintDocument(IPrintAdapter adapter, object model, ITextTemplatePrintDataProvider reader)
        {
            var readerInfo = (IPrinterInfoProvider)reader;
            var template = reader.GetTemplate();
            readerInfo.CheckTemplate(model, ref template);

            TemplateTagParser parser = new TemplateTagParser();
            parser.Parse(template);

            // Rows are computed now against the model. The flow document built from them is
            // deferred until FlowDocument is first read.
            var rows = ConvertToRows(adapter, reader, model, parser);

            var tpd = PeltalinPrintDocument.Create(reader, model);
            tpd.CurrentTemplate = parser.Build(adapter, model);
            tpd.InputTemplate = template;
            tpd.TagProviderName = readerInfo.GetTypeName(reader.GetType());
            tpd.TagModel = readerInfo.SerializeModel(model);
            tpd.SetFlowDocumentCreator(CreateFlowDocuments, rows);
            return tpd;
        }

        /// <summary>
        /// Flow documents are WPF objects, so they are built inside PrintInSTAThread.Run. The
        /// delegate writes the captured result, which is returned as a one-element sequence. The
        /// state must be the IEnumerable&lt;BlockDriveCell&gt; registered with
        /// SetFlowDocumentCreator.
        /// </summary>
        private static IEnumerable<FlowDocument> CreateFlowDocuments(object state)
        {
            IEnumerable<FlowDocument> result = null;
            PrintInSTAThread.Run(() =>
                {
                    FlowDocument doc = DirvePrintDocument.CreateDocument(
                        (IEnumerable<BlockDriveCell>)state);
                    result = new[] { doc };
                });

            return result;
        }

        public IEnumerable<PeltalinPrintDocument> GetPeltalinPrintDocuments(IPrintAdapter adapter, IEnumerable<TemplatePrintModelStruct> modelStructs, ITextTemplatePrintDataProvider reader)
        {
            // Null or empty input yields null, not an empty list. Otherwise there is one document
            // per model struct, in input order, and each struct is itself passed as the model.
            if (modelStructs != null && modelStructs.Count() > 0)
            {
                List<PeltalinPrintDocument> rows = new List<PeltalinPrintDocument>();

                foreach(var dataModel in modelStructs)
                {
                    rows.Add(GetPeltalinPrintDocument(adapter, dataModel,reader));
                }
                return rows;
            }

            return null;

        }

        /// <summary>
        /// Flattens the parser's root children into a list of block cells. With isRetry set, one
        /// extra row holding a fixed remark text is appended after all template rows. Unlike
        /// GetPeltalinPrintDocument, this method accepts a provider that is not an
        /// IPrinterInfoProvider.
        /// </summary>
        public IEnumerable<BlockDriveCell> ConvertToRows(IPrintAdapter printAdapter, ITextTemplatePrintDataProvider provider, object instance, TemplateTagParser parser, bool isRetry = false)
        {
            TemplateBuildArgs args = new TemplateBuildArgs(parser, printAdapter, instance);

            List<BlockDriveCell> rows = new List<BlockDriveCell>();

            var readerInfo = provider as IPrinterInfoProvider;

            ParseRows(provider, args, rows, parser.Root.Children);

            if (isRetry)
            {
                var remarkRow = new DriveRow();
                remarkRow.Cells.Add(new TextDriveCell("【重打印!】"));
                rows.Add(remarkRow);
            }

            if (readerInfo != null)
            {
                var last = readerInfo.LastEmptyLine;
            }

            return rows;
        }
        #endregion

        /// <summary>
        /// Treats a row as a separator when a chain of single-child containers ends in a text
        /// element made only of '-' characters, for example Row &gt; container &gt; "-----". A node
        /// with zero or several children, or a single child that is neither text nor a container,
        /// gives false. An empty text value counts as a line, because All is true on an empty
        /// sequence.
        /// </summary>
        private bool IsLineRow(ElementListBase row)
        {
            var roww = row;
            while (roww.Children.Count == 1)
            {
                var cell = roww.Children[0];
                if (cell is TextElement)
                {
                    return ((TextElement)cell).Value.All(o => o == '-');
                }
                else if ((roww = cell as ElementListBase) == null)
                {
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// The rows found are appended to the given list, which is the table's own row list when
        /// called for a table. Each child is pushed onto the args element stack and popped in
        /// finally, so the stack stays balanced across continue and exceptions.
        /// </summary>
        private void ParseRows(ITextTemplatePrintDataProvider provider, TemplateBuildArgs args, List<BlockDriveCell> rows, IEnumerable<ElementBase> children)
        {
            var readerInfo = provider as IPrinterInfoProvider;
            int charCount = readerInfo != null ? readerInfo.LineCharCount : 0;

            foreach (var child in children)
            {
                args.PushCurrentElement(child);
                try
                {
                    if (child is RowElement)
                    {
                        RowElement row = (RowElement)child;
                        /*
                         * 根据设计规则，每一行，如果Field有一个字段显示的话，就显示出来，如果都不显示，则不显示这一行。
                         * 所以需要设置一个每行的标志位，仅当Field的字段都不显示时为false
                         */
                        StringBuilder sb = null;
                        // A row with no fields keeps flag 0 and is always printed. Each inline
                        // element's result is merged in by CombineFieldFlag.
                        int fieldFlag = FFlag_NoField;

                        // A separator row becomes a LineDriveRow and skips element parsing
                        // entirely.
                        if (IsLineRow(row))
                        {
                            rows.Add(new LineDriveRow());
                        }
                        else
                        {
                            DriveRow mRow = new DriveRow();

                            foreach (var elem in row.Children)
                            {
                                CombineFieldFlag(ref fieldFlag,
                                    ParseElement(provider, args, mRow, elem, false, ref sb));
                            }

                            // Only rows that had fields but no visible ones are dropped. For
                            // example, results 0, 2, 2 give 2 and the row is skipped, while 0, 2,
                            // 1 give 1 and it is kept.
                            if (fieldFlag == FFlag_FieldInvisible)
                            {
                                continue;
                            }

                            // Pending text in the shared builder becomes the row's final cell. The
                            // builder is reset so that text cannot leak into the next row.
                            if (sb != null && sb.Length > 0)
                            {
                                var cell = CreateTextCell(sb.ToString());
                                mRow.Cells.Add(cell);
                                sb.Length = 0;
                            }

                            rows.Add(mRow);
                        }
                    }
                    else if (child is ItemListElement)
                    {
                        ItemListElement itemListElem = (ItemListElement)child;

                        // A null list skips the whole block, including all of its child rows.
                        var listValue = TemplateFieldManager.GetListValue(args, itemListElem.Name);

                        //如果无数据，则不解析item内容
                        if (listValue == null)
                        {
                            continue;
                        }

                        // The enclosing list's collection, index and previous instance are saved
                        // here and restored after the loop, so a nested list leaves the outer
                        // iteration's state intact.
                        var oldList = args.CurrentCollection;
                        args.CurrentCollection = listValue;

                        var oldListIndex = args.CurrentCollectionIndex;
                        // The index starts at -1 and is incremented before each item, so the first
                        // item sees 0.
                        args.CurrentCollectionIndex = -1;

                        var oldInstance = args.PreviousInstance;
                        args.PreviousInstance = null;

                        var listFilter = TemplateFieldManager.GetListFilter(args, itemListElem.Name);

                        args.PushRoute(null);

                        foreach (var item in listValue)
                        {
                            args.CurrentCollectionIndex++;

                            // PreviousInstance takes what CurrentInstance held before this item is
                            // assigned. That is the prior item, or, for the first item, the
                            // instance that was current when the list started.
                            args.PreviousInstance = args.CurrentInstance;

                            object anInstance = item;

                            args.CurrentInstance = anInstance;

                            IEnumerable<ElementBase> listElements = null;

                            if (listFilter != null)
                            {
                                // The filter may pick a subset of child elements, and may replace
                                // the item through ref. Setting the item to null skips it.
                                listElements = listFilter.FilterElements(args, itemListElem, ref anInstance);
                            }

                            if (anInstance != null)
                            {
                                args.CurrentInstance = anInstance;

                                // Without a filter, or when the filter returns null, every child
                                // element of the list is used for this item.
                                if (listElements == null)
                                {
                                    listElements = itemListElem.Children;
                                }

                                // Recursion lets an item list contain rows, tables and nested
                                // lists.
                                ParseRows(provider, args, rows, listElements);
                            }
                        }

                        args.PopRoute();

                        args.PreviousInstance = oldInstance;
                        args.CurrentCollectionIndex = oldListIndex;
                        args.CurrentCollection = oldList;
                    }
                    else if (child is TableElement)
                    {
                        var tableElem = (TableElement)child;
                        // The table's rows are parsed recursively into its own Rows. Each DriveRow
                        // is then normalized so that its cells cover every column.
                        var tableRow = new TableDriveCell();
                        tableRow.ColumnWidths = tableElem.ColumnWidths;
                        ParseRows(provider, args, tableRow.Rows, tableElem.Children);
                        foreach (var aRow in tableRow.Rows)
                        {
                            var unionRow = aRow as DriveRow;
                            if (unionRow != null)
                            {
                                // A row that starts with a table cell gets its last TableCellInfo
                                // widened to fill the remaining columns. For example, with 4
                                // column widths and spans 1 and 1, the total is 2, so the last
                                // span becomes 1 + 2 = 3.
                                if (unionRow.Cells.Count > 0 &&
                                    unionRow.Cells[0] is TableCellInfo)
                                {
                                    int cellCount = 0;
                                    //如果第一个单元格存在，
                                    //则只处理最后一个单元格，将其单元格扩展到最后结束
                                    TableCellInfo lastCell = null;
                                    foreach (var cell in unionRow.Cells)
                                    {
                                        var cellInfo = cell as TableCellInfo;
                                        if (cellInfo != null)
                                        {
                                            cellCount += cellInfo.ColumnSpan;
                                            lastCell = cellInfo;
                                        }
                                    }

                                    // Rows whose spans already reach or exceed the column count
                                    // are left unchanged.
                                    if (lastCell != null &&
                                        cellCount < tableRow.ColumnWidths.Length)
                                    {
                                        lastCell.ColumnSpan += tableRow.ColumnWidths.Length -
                                            cellCount;
                                    }
                                }
                                else
                                {
                                    //如果第一个单元格不存在，则需要在行的开头增加一个单元格

                                    //注：正常模板不会出现行中的第一个单元格不存在的情况
                                    TableCellInfo cell = new TableCellInfo();
                                    // A row without a leading table cell is wrapped in a single
                                    // TableCellInfo that spans all columns and takes over the
                                    // row's cells and attributes.
                                    cell.ColumnSpan = tableRow.ColumnWidths.Length;

                                    cell.Cells.AddRange(unionRow.Cells);

                                    unionRow.CopyAttributesTo(cell);

                                    unionRow.Cells.Clear();
                                    unionRow.Cells.Add(cell);
                                }

                            }
                        }

                        // Table attributes are applied only after all rows are parsed and
                        // normalized.
                        tableRow.AssignAttributesFrom(tableElem.AttributeList);

                        rows.Add(tableRow);
                    }
                }
                finally
                {
                    args.PopCurrentElement(child);
                }
            }
        }

        /// <summary>
        /// Applies one attribute list to the container and, when a cell is given, to that text cell
        /// too.
        /// </summary>
        void AssignAttributes(TemplateAttributeList attrs, BlockDriveCell container,
            TextDriveCell cell)
        {
            container.AssignAttributesFrom(attrs);
            if (cell != null)
            {
                cell.AssignAttributesFrom(attrs);
            }
        }

        /// <summary>
        /// Wraps the text with the prefix and suffix when they are set, and a null text becomes
        /// just the prefix or suffix. For example, prefix "No." and text "12" give "No.12". Returns
        /// whether either one was applied.
        /// </summary>
        bool CheckTextPrefix(TemplateAttributeList attrs, ref string text)
        {
            bool appended = false;

            if (attrs.Prefix != null)
            {
                text = text == null ? attrs.Prefix :
                    (attrs.Prefix + text);
                appended = true;
            }

            if (attrs.Suffix != null)
            {
                text = text == null ? attrs.Suffix :
                           (text + attrs.Suffix);
                appended = true;
            }

            return appended;
        }

        /// <summary>
        /// 0  未作过字段处理;
        /// 1	有字段且字段的可显示性为true;
        /// 2	有字段且字段的可显示性为false</summary>
        const int FFlag_NoField = 0;
        const int FFlag_FieldVisible = 1;
        const int FFlag_FieldInvisible = 2;

        /// <summary>
        /// A 0 result never changes the flag, and the first non-zero result is taken as it is.
        /// After that, only a visible result can change it, so once any field is visible the flag
        /// stays 1. For example, 2 then 1 gives 1, and 1 then 2 stays 1.
        /// </summary>
        static void CombineFieldFlag(ref int flag, int comparand)
        {
            if (comparand > FFlag_NoField)
            {
                if (flag == FFlag_NoField)
                {
                    // 0  0;
                    // 0  1;
                    // 0  2;
                    flag = comparand;
                }
                else if (comparand == FFlag_FieldVisible)
                {
                    // 2  1;
                    flag = FFlag_FieldVisible;
                }
            }
        }

        private static TextDriveCell CreateTextCell(string text)
        {
            return new TextDriveCell(text);
        }

        /// <summary>解析元素对象</summary>
        /// <param name="checkFieldEmpty">检查Field是否为空</param>
        private int ParseElement(ITextTemplatePrintDataProvider provider, TemplateBuildArgs args, DriveRow row, ElementBase elem, bool checkFieldEmpty, ref StringBuilder sb)
        {
            // Adds the cells for one inline element to row and returns its visibility flag. Plain
            // text and unstyled fields are appended to the shared builder sb, so adjacent runs
            // merge into one text cell. Any other element first flushes sb into a cell to keep
            // template order, then adds its own cells. With checkFieldEmpty set, an empty field
            // value counts as invisible.
            args.PushCurrentElement(elem);

            int errType = FFlag_NoField;
            try
            {
                bool appended = false;
                if (elem is TextElement)
                {
                    TextElement textElem = (TextElement)elem;
                    if (sb == null)
                    {
                        sb = new StringBuilder();
                    }

                    sb.Append(textElem.Value);
                    appended = true;
                }
                else if (elem is FieldElement)
                {
                    FieldElement fieldElem = (FieldElement)elem;
                    // A field whose line-visibility check fails returns 2 at once and adds
                    // nothing; the finally block still pops the element.
                    if (!fieldElem.IsLineVisible(args))
                    {
                        errType = FFlag_FieldInvisible;
                        return errType;
                    }

                    // Unstyled fields merge into sb, and their attributes go to the containing row
                    // because they get no cell of their own. Styled fields fall through to the
                    // branch below and get a separate cell.
                    if (!fieldElem.AttributeList.HasStyleValue)
                    {
                        string textContent = args.FormatFieldValue(fieldElem);
                        // In check mode, an empty value makes the field invisible before any
                        // prefix or suffix is added.
                        if (checkFieldEmpty && string.IsNullOrEmpty(textContent))
                        {
                            return FFlag_FieldInvisible;
                        }

                        CheckTextPrefix(fieldElem.AttributeList, ref textContent);

                        if (!string.IsNullOrEmpty(textContent))
                        {
                            if (sb == null)
                            {
                                sb = new StringBuilder();
                            }
                            sb.Append(textContent);
                        }

                        AssignAttributes(fieldElem.AttributeList, row, null);

                        appended = true;
                    }

                    // Every field that passed the line check counts as visible here, even with an
                    // empty value, unless check mode has returned 2 above or returns 2 below.
                    errType = FFlag_FieldVisible;
                }

                // Each element that is not merged into sb flushes the pending text into its own
                // cell first, so the row keeps template order.
                if (!appended)
                {
                    if (sb != null && sb.Length > 0)
                    {
                        var cell = CreateTextCell(sb.ToString());
                        row.Cells.Add(cell);
                        sb.Length = 0;
                    }

                    if (elem is FieldElement)
                    {
                        FieldElement fieldElem = (FieldElement)elem;
                        string textContent = args.FormatFieldValue(fieldElem);

                        CheckTextPrefix(fieldElem.AttributeList, ref textContent);

                        // An empty styled field adds no cell, and in check mode it is reported as
                        // invisible.
                        if (!string.IsNullOrEmpty(textContent))
                        {
                            var cell = CreateTextCell(textContent);

                            AssignAttributes(fieldElem.AttributeList, row, cell);

                            row.Cells.Add(cell);
                        }
                        else
                        {
                            if (checkFieldEmpty)
                            {
                                return FFlag_FieldInvisible;
                            }
                        }
                    }
                    else if (elem is PlaceholderElement)
                    {
                        #region  占位符元素
                        PlaceholderElement ph = (PlaceholderElement)elem;
                        var type = ph.Type;
                        DriveRow placeholderRow = new DriveRow();
                        int defaultFontSize = 0;
                        // CheckContent hides the placeholder when every listed CheckField formats
                        // to empty. CheckVisible parses children in check mode, so an empty child
                        // field counts as invisible and the placeholder hides only if no child
                        // field is visible. The two large-font kinds set a default size of 16 on
                        // the text cells.
                        if (type == PlaceholderType.CheckContent)
                        {
                            if (ph.AttributeList.CheckFields != null && ph.AttributeList.CheckFields.Length > 0)
                            {
                                bool exists = false;
                                foreach (var field in ph.AttributeList.CheckFields)
                                {
                                    var fieldContent = args.FormatFieldValue(field, null);
                                    if (!string.IsNullOrEmpty(fieldContent))
                                    {
                                        exists = true;
                                        break;
                                    }
                                }
                                if (!exists) return FFlag_FieldInvisible;
                            }
                            // Children write into the temporary placeholderRow but share sb with
                            // the outer row, which was flushed just above.
                            foreach (var phChild in ph.Children)
                            {
                                CombineFieldFlag(ref errType,
                                    ParseElement(provider, args, placeholderRow, phChild, false, ref sb));
                            }
                        }
                        else if (type == PlaceholderType.CheckVisible)
                        {
                            foreach (var phChild in ph.Children)
                            {
                                CombineFieldFlag(ref errType,
                                    ParseElement(provider, args, placeholderRow, phChild, true, ref sb));
                            }
                        }
                        else
                        {
                            if (type == PlaceholderType.LargeFontCenter ||
                                type == PlaceholderType.LargeFontLeft)
                            {
                                defaultFontSize = 16;
                            }

                            foreach (var phChild in ph.Children)
                            {
                                CombineFieldFlag(ref errType,
                                    ParseElement(provider, args, placeholderRow, phChild, false, ref sb));
                            }
                        }

                        // Hiding discards the text gathered for the placeholder and returns 2,
                        // which the caller merges into the enclosing row's flag.
                        if (errType == FFlag_FieldInvisible)
                        {
                            if (sb != null)
                            {
                                sb.Length = 0;
                            }
                            return errType;
                        }

                        // Pending text becomes the placeholder's last content cell before the
                        // prefix and suffix are added, so the prefix cell comes first and the
                        // suffix cell last.
                        if (sb != null && sb.Length > 0)
                        {
                            var cell = CreateTextCell(sb.ToString());
                            placeholderRow.Cells.Add(cell);
                            sb.Length = 0;
                        }

                        if (!string.IsNullOrEmpty(ph.AttributeList.Prefix))
                        {
                            placeholderRow.Cells.Insert(0, CreateTextCell(ph.AttributeList.Prefix));
                        }

                        if (!string.IsNullOrEmpty(ph.AttributeList.Suffix))
                        {
                            placeholderRow.Cells.Add(CreateTextCell(ph.AttributeList.Suffix));
                        }

                        // Placeholder attributes are applied to the temporary row and to each text
                        // cell. The large-font default is set afterwards, so it overrides any font
                        // size coming from the attributes.
                        foreach (var cell in placeholderRow.Cells)
                        {
                            var textCell = cell as TextDriveCell;
                            if (textCell != null)
                            {
                                AssignAttributes(ph.AttributeList, placeholderRow, textCell);
                                if (defaultFontSize > 0)
                                {
                                    textCell.FontSize = defaultFontSize;
                                }
                            }
                        }

                        // The temporary row's attributes are copied onto the real row, and its
                        // cells are appended after the row's existing cells.
                        placeholderRow.CopyAttributesTo(row);

                        row.Cells.AddRange(placeholderRow.Cells);
                        #endregion
                    }
                    else if (elem is ImageElement)
                    {
                        #region 图片
                        ImageElement imgElem = (ImageElement)elem;
                        StringBuilder contentBuilder = new StringBuilder();

                        // Image content joins text and field values in template order; other child
                        // kinds are ignored.
                        foreach (var relem in imgElem.Children)
                        {
                            TextElement textElem = relem as TextElement;
                            if (textElem != null)
                            {
                                contentBuilder.Append(textElem.Value);
                            }
                            else
                            {
                                FieldElement fieldElem = relem as FieldElement;
                                if (fieldElem != null)
                                {
                                    string textContent = args.FormatFieldValue(fieldElem);

                                    contentBuilder.Append(textContent);
                                }
                            }
                        }

                        if (contentBuilder.Length > 0)
                        {
                            string content = contentBuilder.ToString();
                            ImageDriveCell cell = null;
                            IPrinterInfoProvider readerInfo =
                                provider as IPrinterInfoProvider;

                            // Img resolves the content through the provider to an image path, Qrc
                            // lets the provider adjust the text, and Barcode strips non-ASCII
                            // characters and encodes the rest as CODE128. An empty result, or any
                            // other image type, adds no cell.
                            switch (imgElem.Type)
                            {
                                case ImageType.Img:
                                    if (readerInfo != null)
                                    {
                                        content = readerInfo.GetPrinterImagePath(content);
                                    }
                                    if(!string.IsNullOrEmpty(content))
                                        cell = new ImageDriveCell(content);
                                    break;
                                case ImageType.Qrc:
                                    if (readerInfo != null)
                                    {
                                        readerInfo.CheckQrcContent(ref content);
                                    }

                                    if (!string.IsNullOrEmpty(content))
                                    {
                                        cell = new QrCodeDriveCell(content);
                                    }
                                    break;
                                case ImageType.Barcode:
                                    CheckAsciiString(ref content);

                                    if (!string.IsNullOrEmpty(content))
                                    {
                                        cell = new BarcodeDriveCell(BarcodeType.CODE128, content);
                                    }
                                    break;
                            }

                            if (cell != null)
                            {
                                cell.AssignAttributesFrom(imgElem.AttributeList);

                                row.Cells.Add(cell);
                            }
                        }
                        #endregion
                    }
                    else if (elem is TableCellElement)
                    {
                        TableCellElement tableCellElem = (TableCellElement)elem;

                        // Pads the row up to the cell's column index. On an empty row, a blank
                        // cell spanning Index columns is added, so Index 2 gives a blank span of
                        // 2. Otherwise the last cell's span is set to Index - Count + 1, so Index
                        // 3 with one existing cell makes that cell's span 3.
                        if (row.Cells.Count < tableCellElem.Index)
                        {
                            if (row.Cells.Count == 0)
                            {
                                TableCellInfo blankCell = new TableCellInfo();
                                blankCell.ColumnSpan = tableCellElem.Index;

                                row.Cells.Add(blankCell);
                            }
                            else
                            {
                                var lastsCell = row.Cells[row.Cells.Count - 1] as TableCellInfo;
                                if (lastsCell != null)
                                {
                                    lastsCell.ColumnSpan = tableCellElem.Index - row.Cells.Count + 1;
                                }
                            }
                        }

                        TableCellInfo cell = new TableCellInfo();

                        // The TableCellInfo is passed as the row, so the content elements add
                        // their cells inside it.
                        foreach (var tableElem in tableCellElem.Children)
                        {
                            CombineFieldFlag(ref errType,
                                ParseElement(provider, args, cell, tableElem, false, ref sb));
                        }

                        // An invisible cell is still replaced by an empty TableCellInfo, so its
                        // column position is kept.
                        if (errType != FFlag_FieldInvisible)
                        {
                            if (sb != null && sb.Length > 0)
                            {
                                cell.Cells.Add(CreateTextCell(sb.ToString()));
                                sb.Length = 0;
                            }

                            row.Cells.Add(cell);
                        }
                        else
                        {
                            row.Cells.Add(new TableCellInfo());
                        }
                    }
                }
            }
            finally
            {
                args.PopCurrentElement(elem);
            }

            // Text and image elements return 0. Fields, placeholders and table cells return their
            // combined flag.
            return errType;
        }

        /// <summary>
        /// Drops every character at or above 128 and keeps the ASCII ones in order, so "AéB"
        /// becomes "AB". The builder is created only at the first non-ASCII character and seeded
        /// with the text before it, so pure ASCII input is returned unchanged.
        /// </summary>
        void CheckAsciiString(ref string content)
        {
            if (!string.IsNullOrEmpty(content))
            {
                StringBuilder sb = null;

                for (int i = 0, len = content.Length; i < len; i++)
                {
                    char ch = content[i];

                    if (ch >= 128)
                    {
                        if (sb == null)
                        {
                            sb = new StringBuilder(len - 1);
                            if(i>0)
                                sb.Append(content, 0, i);
                        }
                    }
                    else if (sb != null)
                    {
                        sb.Append(ch);
                    }
                }

                if (sb != null)
                {
                    content = sb.ToString();
                }
            }
        }
    }
}
