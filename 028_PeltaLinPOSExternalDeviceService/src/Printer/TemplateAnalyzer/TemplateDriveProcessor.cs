/*
 * Turns a text template and a model into a print document. The template is parsed into an element
 * tree, and ParseRows walks that tree with a TemplateBuildArgs context that tracks the current
 * element, instance and collection. ParseRows emits plain rows, dash-line rows and tables;
 * ParseElement fills each row with text, field, placeholder, image and table-cell content.
 * FlowDocument creation is deferred: the finished rows are handed to the document together with
 * CreateFlowDocuments, which builds them on an STA thread. PrinterRetryUtils writes the reader
 * type and the model as strings ("FullName,Assembly[;info]" and "1;type;json") and turns those
 * strings back into objects.
 */
using System;
using System.Reflection;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells;
using System.Windows.Documents;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Builds printable row structures from a parsed template and wraps them in
    /// PeltalinPrintDocument instances for one model or for several.
    /// </summary>
    public class TemplateDriveProcessor : ITemplateProcessor
    {
        /// <summary>
        /// Order matters here: the printer size is pushed into the reader first, then the template
        /// is fetched and possibly rewritten, and only then parsed. The reader must also implement
        /// IPrinterInfoProvider, otherwise the casts throw InvalidCastException.
        /// </summary>
        public PeltalinPrintDocument GetPeltalinPrintDocument(IPrintAdapter adapter, object model,
            ITextTemplatePrintDataProvider reader)
        {
            // A null adapter passes a null size to the reader instead of failing.
            int? printSize = adapter == null ? null : adapter.PrintSize;
            ((IPrinterInfoProvider) reader).SetClientPrinterSize(printSize);

            string template = ((ITextTemplatePrintDataProvider) reader).GetTemplate();
            ((IPrinterInfoProvider) reader).CheckTemplate(model, ref template);
            TemplateTagParser parser = new TemplateTagParser();
            parser.Parse(template);

            IEnumerable<BlockDriveCell> rows = null;
            // Rows are built eagerly here with isRetry false, so no reprint marker row is added.
            rows = ConvertToRows(adapter, reader, model, parser, false);
            PeltalinPrintDocument doc = PeltalinPrintDocument.Create(reader, model);
            // The built template text is produced separately from the rows, through the parser's
            // own Build with no extra arguments.
            doc.CurrentTemplate = parser.Build(adapter, model, null);
            doc.InputTemplate = template;
            doc.TagProviderName = PrinterRetryUtils.GetReaderTypeName(reader);
            doc.TagModel = PrinterRetryUtils.SerializeModel(model);
            // The rows are stored as opaque state and passed back to CreateFlowDocuments only when
            // the document asks for its FlowDocuments.
            doc.SetFlowDocumentCreator(CreateFlowDocuments, rows);

            return doc;
        }

        /// <summary>
        /// WPF FlowDocument objects need an STA thread, so creation runs inside
        /// PrintInSTAThread.Run. The lambda writes to a captured local, and the method returns
        /// whatever that local holds once Run returns: a one-element array, or null if the delegate
        /// has not assigned it.
        /// </summary>
        static IEnumerable<FlowDocument> CreateFlowDocuments(object state)
        {
            IEnumerable<FlowDocument> result = null;
            PrintInSTAThread.Run(() =>
            {
                result = new[] { DirvePrintDocument.CreateDocument((IEnumerable<BlockDriveCell>)state) };
            });
            return result;
        }

        /// <summary>
        /// A null or empty sequence yields null rather than an empty list. Each struct is passed on
        /// as the model object itself, so one document is produced per struct, in input order.
        /// </summary>
        public IEnumerable<PeltalinPrintDocument> GetPeltalinPrintDocuments(IPrintAdapter adapter,
            IEnumerable<TemplatePrintModelStruct> modelStructs, ITextTemplatePrintDataProvider reader)
        {
            if (modelStructs != null && modelStructs.Count() > 0)
            {
                List<PeltalinPrintDocument> docs = new List<PeltalinPrintDocument>();
                foreach (TemplatePrintModelStruct item in modelStructs)
                {
                    docs.Add(GetPeltalinPrintDocument(adapter, item, reader));
                }
                return docs;
            }

            return null;
        }

        #region private method

        /// <summary>
        /// Public, but used by GetPeltalinPrintDocument. It creates a fresh build context for the
        /// given instance and collects every top-level row of the template into one flat list.
        /// </summary>
        public IEnumerable<BlockDriveCell> ConvertToRows(IPrintAdapter printAdapter, ITextTemplatePrintDataProvider provider, object instance, TemplateTagParser parser, bool isRetry = false)
        {
            TemplateBuildArgs args = new TemplateBuildArgs(parser, printAdapter, instance, null, null);

            List<BlockDriveCell> rows = new List<BlockDriveCell>();
            var pprovider = provider as IPrinterInfoProvider;

            ParseRows(provider, args, rows, parser.Root.Children);
            // For a retry, a final row with fixed marker text is appended after all template rows.
            if (isRetry)
            {
                DriveRow row = new DriveRow();
                row.Cells.Add(new TextDriveCell("【重打印!】"));
                rows.Add(row);
            }
            int emptyLine = 0;
            if (pprovider != null)
                emptyLine = pprovider.LastEmptyLine;
            return rows;
        }

        /// <summary>
        /// Descends while an element has exactly one child. It returns true when the first text
        /// element reached consists only of '-' characters. For example, row &gt; block &gt;
        /// "-----" gives true, while a row with two children, or a single non-list, non-text child,
        /// gives false. An empty text value also gives true, because All is true on an empty
        /// string.
        /// </summary>
        private bool IsLineRow(ElementListBase row)
        {
            ElementListBase elem = row;
            while (elem.Children.Count == 1)
            {
                ElementBase child = elem.Children[0];
                if (child is TextElement)
                {
                    string s = ((TextElement)child).Value;
                    return s.All(o => o == '-');
                }
                elem = child as ElementListBase;
                if (elem == null)
                    break;
            }
            return false;
        }

        /// <summary>
        /// Dispatches each child by type: RowElement, ItemListElement, TableElement and
        /// BlockElement. Any other element type at this level produces nothing. Lists, tables and
        /// blocks recurse into this method, so nested structures all end up appended to the same
        /// rows list, or to a table's own Rows.
        /// </summary>
        private void ParseRows(ITextTemplatePrintDataProvider provider, TemplateBuildArgs args, List<BlockDriveCell> rows, IEnumerable<ElementBase> children)
        {
            var pprovider = provider as IPrinterInfoProvider;
            // A value of -1 means the provider gave no line width, and table column widths are
            // then left as parsed.
            int maxLineLength = -1;

            if (pprovider != null) maxLineLength = pprovider.LineCharCount;


            foreach (var c in children)
            {
                // Every push is matched by the PopCurrentElement in the finally block, so the
                // element stack stays balanced even when parsing throws.
                args.PushCurrentElement(c);
                try
                {
                    RowElement rowElem = c as RowElement;
                    if (rowElem != null)
                    {
                        // tempSb is shared across the row's children, so adjacent text and
                        // unstyled field values merge into one text cell. fieldStatus combines the
                        // statuses of all the row's fields.
                        StringBuilder tempSb = null;
                        int fieldStatus = 0;
                        if (IsLineRow(rowElem))
                            rows.Add(new LineDriveRow());
                        else
                        {
                            DriveRow row = new DriveRow();
                            foreach (ElementBase child in rowElem.Children)
                                CombineFieldFlag(ref fieldStatus, ParseElement(provider, args, row, child, false, ref tempSb));
                            // A row is dropped only when it holds fields and none of them was
                            // visible. For example, "Tel: {phone}" with a hidden phone yields
                            // status 2 and no row, while a row of plain text yields status 0 and
                            // is kept.
                            if (fieldStatus != 2)
                            {
                                // Flushes the text still pending after the last child into a
                                // closing cell.
                                if (tempSb != null && tempSb.Length > 0)
                                {
                                    TextDriveCell textCell = CreateTextCell(tempSb.ToString());
                                    row.Cells.Add(textCell);
                                    tempSb.Length = 0;
                                }
                                rows.Add(row);
                            }
                        }
                    }
                    else
                    {
                        ItemListElement listElem = c as ItemListElement;
                        if (listElem != null)
                        {
                            // The list context is saved before iteration and restored afterwards,
                            // so a nested list does not disturb the enclosing list's collection,
                            // index or previous instance. A null list value skips the element
                            // entirely.
                            var items = (IEnumerable)TemplateFieldManager.GetListValue(args, listElem.Name);
                            if (items != null)
                            {
                                IEnumerable lastIEnum = args.CurrentCollection;
                                args.CurrentCollection = items;
                                int lastIndex = args.CurrentCollectionIndex;
                                // The index starts at -1 and is incremented before each item, so
                                // the first item sees index 0.
                                args.CurrentCollectionIndex = -1;
                                object lastPrevious = args.PreviousInstance;
                                args.PreviousInstance = null;
                                // The filter may return a replacement set of child elements and
                                // may swap or null out the model through ref. A null model skips
                                // that item.
                                var filter = TemplateFieldManager.GetListFilter(args, listElem.Name);
                                args.PushRoute(null);
                                foreach (var o in items)
                                {
                                    args.CurrentCollectionIndex++;
                                    args.PreviousInstance = args.CurrentInstance;
                                    object model = o;
                                    args.CurrentInstance = model;
                                    IEnumerable<ElementBase> newChildren = null;
                                    if (filter != null)
                                    {
                                        newChildren = filter.FilterElements(args, listElem, ref model);
                                    }
                                    if (model != null)
                                    {
                                        args.CurrentInstance = model;
                                        if (newChildren == null)
                                            newChildren = listElem.Children;
                                        ParseRows(provider, args, rows, newChildren);
                                    }
                                }
                                args.PopRoute();
                                args.PreviousInstance = lastPrevious;
                                args.CurrentCollectionIndex = lastIndex;
                                args.CurrentCollection = lastIEnum;
                            }
                        }
                        else
                        {
                            TableElement tableElem = c as TableElement;
                            if (tableElem != null)
                            {
                                // When the provider reports a characters-per-line count, column
                                // widths are recalculated to fit that width before any rows are
                                // built.
                                if (maxLineLength > 0)
                                    tableElem.RecalcColumnWidths(maxLineLength);
                                TableDriveCell dtable = new TableDriveCell();
                                dtable.ColumnWidths = tableElem.ColumnWidths;
                                ParseRows(provider, args, dtable.Rows, tableElem.Children);
                                // Normalises each table row so that its cells cover every column.
                                // Rows that start with a TableCellInfo have their last cell
                                // widened; for example, with 4 columns and spans 1 and 1, the last
                                // cell grows to span 3. Rows without cell info are wrapped into
                                // one cell spanning all columns, and the row's attributes are
                                // copied to that wrapper.
                                foreach (BlockDriveCell row in dtable.Rows)
                                {
                                    DriveRow rowT = row as DriveRow;
                                    if (rowT != null)
                                    {
                                        if (rowT.Cells.Count > 0 && rowT.Cells[0] is TableCellInfo)
                                        {
                                            int csum = 0;
                                            TableCellInfo tinfo = null;
                                            foreach (IDriveCell cell in rowT.Cells)
                                            {
                                                TableCellInfo tcell = cell as TableCellInfo;
                                                if (tcell != null)
                                                {
                                                    csum += tcell.ColumnSpan;
                                                    tinfo = tcell;
                                                }
                                            }
                                            if (tinfo != null && csum < dtable.ColumnWidths.Length)
                                            {
                                                tinfo.ColumnSpan += (dtable.ColumnWidths.Length - csum);
                                            }
                                        }
                                        else
                                        {
                                            TableCellInfo wrap = new TableCellInfo();
                                            wrap.ColumnSpan = dtable.ColumnWidths.Length;
                                            wrap.Cells.AddRange(rowT.Cells);
                                            rowT.CopyAttributesTo(wrap);
                                            // The original cells are moved into the wrapper, so
                                            // the row is cleared before the wrapper becomes its
                                            // only cell.
                                            rowT.Cells.Clear();
                                            rowT.Cells.Add(wrap);
                                        }
                                    }
                                }
                                dtable.AssignAttributesFrom(tableElem.AttributeList);
                                rows.Add(dtable);
                            }
                            else
                            {
                                BlockElement blockElem = c as BlockElement;
                                if (blockElem != null)
                                {
                                    // An invisible block contributes no rows, and none of its
                                    // children are evaluated.
                                    if (blockElem.AttributeList.CheckElementVisible(args))
                                        ParseRows(provider, args, rows, blockElem.Children);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    args.PopCurrentElement(c);
                }
            }
        }

        /// <summary>
        /// The row always receives the attributes; the text cell receives them only when one is
        /// given.
        /// </summary>
        private void AssignAttributes(TemplateAttributeList attrs, BlockDriveCell container, TextDriveCell cell)
        {
            container.AssignAttributesFrom(attrs);
            if (cell != null)
                cell.AssignAttributesFrom(attrs);
        }

        /// <summary>
        /// Adds the attribute prefix and suffix around the text; a null text becomes just the
        /// prefix and/or suffix. For example, prefix "No." with "12" gives "No.12". Because an
        /// empty string is not null, an empty value still gains both parts.
        /// </summary>
        private bool CheckTextPrefix(TemplateAttributeList attrs, ref string text)
        {
            bool flag = false;
            if (attrs.Prefix != null)
            {
                text = text == null ? attrs.Prefix : (attrs.Prefix + text);
                flag = true;
            }
            if (attrs.Suffix != null)
            {
                text = text == null ? attrs.Suffix : (text + attrs.Suffix);
                flag = true;
            }
            return flag;
        }
        /// <summary>
        /// Field status codes returned by ParseElement and merged by CombineFieldFlag.
        /// </summary>
        const int FFlag_NoField = 0;
        const int FFlag_FieldVisible = 1;
        const int FFlag_FieldInvisible = 2;
        /// <summary>
        /// Ignores 0. The first non-zero status is adopted, and a visible status (1) overrides a
        /// stored invisible status (2). Once visible, the result stays visible: 2 then 1 gives 1,
        /// and 1 then 2 also gives 1.
        /// </summary>
        static void CombineFieldFlag(ref int flag, int comparand)
        {
            if (comparand > 0)
            {
                if (flag == 0)
                    flag = comparand;
                else if (comparand == 1)
                    flag = 1;
            }
        }

        static TextDriveCell CreateTextCell(string text)
        {
            return new TextDriveCell(text);
        }

        /// <summary>
        /// Text and unstyled field values are appended to the shared sb, so consecutive inline
        /// content becomes one cell. Styled fields, placeholders, images and table cells first
        /// flush sb into a cell to keep output order, then add their own cells. Returns the field
        /// status of the element and its children.
        /// </summary>
        private int ParseElement(ITextTemplatePrintDataProvider provider, TemplateBuildArgs args, DriveRow row, ElementBase elem, bool checkFieldEmpty, ref StringBuilder sb)
        {
            args.PushCurrentElement(elem);
            int status = FFlag_NoField;
            try
            {
                bool processed = false;
                if (elem is TextElement)
                {
                    TextElement text = (TextElement)elem;
                    if (sb == null)
                        sb = new StringBuilder();
                    sb.Append(text.Value);
                    processed = true;
                }
                else if (elem is FieldElement)
                {
                    FieldElement field = (FieldElement)elem;
                    // A field hidden by its line-visibility rule returns invisible without
                    // appending anything; the finally block still pops the element.
                    if (!field.IsLineVisible(args))
                        return FFlag_FieldInvisible;
                    if (!field.AttributeList.HasStyleValue)
                    {
                        string text = args.FormatFieldValue(field);
                        // With checkFieldEmpty, an empty formatted value marks the field
                        // invisible. This check comes before the prefix is added, so a prefix
                        // alone does not keep the field.
                        if (checkFieldEmpty && string.IsNullOrEmpty(text))
                            return FFlag_FieldInvisible;
                        CheckTextPrefix(field.AttributeList, ref text);
                        if (!string.IsNullOrEmpty(text))
                        {
                            if (sb == null)
                                sb = new StringBuilder();
                            sb.Append(text);
                        }
                        AssignAttributes(field.AttributeList, row, null);
                        processed = true;
                    }
                    // Both styled and unstyled fields count as visible at this point.
                    status = FFlag_FieldVisible;
                }
                if (!processed)
                {
                    if (sb != null && sb.Length > 0)
                    {
                        TextDriveCell cell1 = CreateTextCell(sb.ToString());
                        row.Cells.Add(cell1);
                        sb.Length = 0;
                    }

                    // A styled field gets its own cell carrying its attributes. Here the emptiness
                    // test comes after the prefix is added, so a prefixed empty value still
                    // produces a cell.
                    if (elem is FieldElement)
                    {
                        FieldElement field = (FieldElement)elem;
                        string text = args.FormatFieldValue(field);
                        CheckTextPrefix(field.AttributeList, ref text);
                        if (!string.IsNullOrEmpty(text))
                        {
                            TextDriveCell cell = CreateTextCell(text);
                            AssignAttributes(field.AttributeList, row, cell);
                            row.Cells.Add(cell);
                        }
                        else if (checkFieldEmpty)
                            return FFlag_FieldInvisible;
                    }
                    else if (elem is PlaceholderElement)
                    {
                        // Children are collected into innerRow while sharing sb. innerRow is
                        // merged into the caller's row only when the placeholder as a whole is not
                        // invisible.
                        PlaceholderElement ph = (PlaceholderElement)elem;
                        PlaceholderType type = ph.Type;
                        DriveRow innerRow = new DriveRow();
                        int fontSize = 0;
                        if (type == PlaceholderType.Block)
                        {
                            bool check = ph.AttributeList.CheckElementVisible(args);
                            if (!check)
                                return FFlag_FieldInvisible;
                            foreach (ElementBase child in ph.Children)
                                CombineFieldFlag(ref status, ParseElement(provider, args, innerRow, child, false, ref sb));
                        }
                        else if (type == PlaceholderType.CheckVisible)
                        {
                            // Empty fields count as invisible here. Because visible wins in
                            // CombineFieldFlag, the placeholder is hidden only when no child field
                            // is visible. For example, "{a}/{b}" with a empty and b "x" gives
                            // status 1 and the output "/x".
                            foreach (ElementBase child in ph.Children)
                                CombineFieldFlag(ref status, ParseElement(provider, args, innerRow, child, true, ref sb));
                        }
                        else
                        {
                            switch (type)
                            {
                                case PlaceholderType.DoubleHeight:
                                case PlaceholderType.DoubleSize:
                                    // Both double-height and double-size placeholders set their
                                    // text cells to font size 16.
                                    fontSize = 16;
                                    break;
                            }
                            foreach (ElementBase child in ph.Children)
                                CombineFieldFlag(ref status, ParseElement(provider, args, innerRow, child, false, ref sb));
                        }
                        if (status != FFlag_FieldInvisible)
                        {
                            if (sb != null && sb.Length > 0)
                            {
                                TextDriveCell cell1 = CreateTextCell(sb.ToString());
                                innerRow.Cells.Add(cell1);
                                sb.Length = 0;
                            }
                            // The placeholder's prefix and suffix become separate cells at the
                            // start and end of the group, rather than being joined into the text.
                            if (!string.IsNullOrEmpty(ph.AttributeList.Prefix))
                                innerRow.Cells.Insert(0, CreateTextCell(ph.AttributeList.Prefix));
                            if (!string.IsNullOrEmpty(ph.AttributeList.Suffix))
                                innerRow.Cells.Add(CreateTextCell(ph.AttributeList.Suffix));
                            foreach (IDriveCell cell in innerRow.Cells)
                            {
                                TextDriveCell tcell = cell as TextDriveCell;
                                if (tcell != null)
                                    AssignAttributes(ph.AttributeList, innerRow, tcell);
                                if (fontSize > 0 && tcell != null)
                                    tcell.FontSize = fontSize;
                            }
                            // The placeholder's attributes reach the outer row through innerRow
                            // before its cells are appended.
                            innerRow.CopyAttributesTo(row);
                            row.Cells.AddRange(innerRow.Cells);
                        }
                        else if (sb != null)
                            sb.Length = 0;
                    }
                    else if (elem is ImageElement)
                    {
                        // The content is the concatenation of the image's text and field children;
                        // children of any other type are ignored. Empty content produces no cell.
                        ImageElement image = (ImageElement)elem;
                        StringBuilder imgsb = new StringBuilder();
                        foreach (ElementBase child in image.Children)
                        {
                            TextElement textElem = child as TextElement;
                            if (textElem != null)
                                imgsb.Append(textElem.Value);
                            else
                            {
                                FieldElement field = child as FieldElement;
                                if (field != null)
                                {
                                    string text = args.FormatFieldValue(field);
                                    imgsb.Append(text);
                                }
                            }
                        }
                        if (imgsb.Length > 0)
                        {
                            string content = imgsb.ToString();
                            ImageDriveCell cell = null;

                            var pprovider = provider as IPrinterInfoProvider;
                            switch (image.Type)
                            {
                                // For Img, the provider maps the content to a printer image path,
                                // and an empty result means no cell.
                                case ImageType.Img:
                                    if (pprovider != null)
                                        content = pprovider.GetPrinterImagePath(content);
                                    if (!string.IsNullOrEmpty(content))
                                        cell = new ImageDriveCell(content);
                                    break;
                                case ImageType.Qrc:
                                    // For Qrc, the provider can adjust the content by ref before
                                    // the QR code cell is created.
                                    if (pprovider != null)
                                        pprovider.CheckQrcContent(ref content);
                                    if (!string.IsNullOrEmpty(content))
                                        cell = new QrCodeDriveCell(content);
                                    break;
                                case ImageType.Barcode:
                                    // Barcode content is reduced to ASCII characters before a
                                    // CODE128 cell is built; if nothing remains, no cell is built.
                                    CheckAsciiString(ref content);
                                    if (!string.IsNullOrEmpty(content))
                                        cell = new BarcodeDriveCell(BarcodeType.CODE128, content);
                                    break;
                            }
                            if (cell != null)
                            {
                                cell.AssignAttributesFrom(image.AttributeList);
                                row.Cells.Add(cell);
                            }
                        }
                    }
                    else if (elem is TableCellElement)
                    {
                        // tcell.Index is compared with the current cell count to fill skipped
                        // columns. In an empty row with Index 2, a leading spacer spanning 2
                        // columns is added. If the row already has 1 cell and Index is 3, the last
                        // cell's span becomes 3 - 1 + 1 = 3.
                        TableCellElement tcell = (TableCellElement)elem;
                        if (row.Cells.Count < tcell.Index)
                        {
                            if (row.Cells.Count == 0)
                            {
                                TableCellInfo cinfo = new TableCellInfo();
                                cinfo.ColumnSpan = tcell.Index;
                                row.Cells.Add(cinfo);
                            }
                            else
                            {
                                TableCellInfo cinfo = row.Cells[row.Cells.Count - 1] as TableCellInfo;
                                if (cinfo != null)
                                    cinfo.ColumnSpan = tcell.Index - row.Cells.Count + 1;
                            }
                        }

                        TableCellInfo newInfo = new TableCellInfo();
                        foreach (ElementBase child in tcell.Children)
                            CombineFieldFlag(ref status, ParseElement(provider, args, newInfo, child, false, ref sb));
                        if (status != FFlag_FieldInvisible)
                        {
                            if (sb != null && sb.Length > 0)
                            {
                                TextDriveCell cell = CreateTextCell(sb.ToString());
                                newInfo.Cells.Add(cell);
                                sb.Length = 0;
                            }
                            row.Cells.Add(newInfo);
                        }
                        else
                            row.Cells.Add(new TableCellInfo());
                    }
                }
            }
            finally
            {
                args.PopCurrentElement(elem);
            }
            return status;
        }

        /// <summary>
        /// Removes every character at or above code 128. The builder is created only at the first
        /// such character, copying the prefix before it, so an all-ASCII string is left unchanged.
        /// For example, "A1é2" becomes "A12". The capacity is clen - 1 because at least one
        /// character is dropped.
        /// </summary>
        private void CheckAsciiString(ref string content)
        {
            if (!string.IsNullOrEmpty(content))
            {
                StringBuilder sb = null;
                int clen = content.Length;
                for (int i = 0; i < clen; i++)
                {
                    var ch = content[i];
                    if (ch >= 128)
                    {
                        if (sb == null)
                        {
                            sb = new StringBuilder(clen - 1);
                            if (i > 0)
                                sb.Append(content, 0, i);
                        }
                    }
                    else if (sb != null)
                        sb.Append(ch);
                }
                if (sb != null)
                    content = sb.ToString();
            }
        }

        #endregion
    }

    /// <summary>
    /// CellType is hidden with new, not overridden, so Unknown is reported only when the object is
    /// accessed through a TableCellDriveRow reference.
    /// </summary>
    class TableCellDriveRow : DriveRow
    {
        public new DriveCellType CellType
        {
            get
            {
                return DriveCellType.Unknown;
            }
        }
    }

    public static partial class PrinterRetryUtils
    {
        /// <summary>
        /// Produces "FullName,AssemblyName". When the reader is an IPrinterReaderResumer with
        /// non-empty info, ";info" is appended.
        /// </summary>
        public static string GetReaderTypeName(object reader)
        {
            string text = GetTypeName(reader.GetType());
            IPrinterReaderResumer printerResumer = reader as IPrinterReaderResumer;
            if (printerResumer != null)
            {
                string readerInfo = printerResumer.GetReaderInfo();
                if (!string.IsNullOrEmpty(readerInfo))
                    text += ";" + readerInfo;
            }
            return text;
        }

        /// <summary>
        /// Splits at the first ';' and looks up the type. It creates an instance through the
        /// parameterless constructor, which may be non-public, then passes the info text back to a
        /// resumer. Returns null when the type is not found.
        /// </summary>
        public static object ResumeReaderFromTypeName(string typeName)
        {
            int index = typeName.IndexOf(';');
            string info = null;
            if (index > 0)
            {
                info = typeName.Substring(index + 1);
                typeName = typeName.Substring(0, index);
            }
            Type dummy = GetTypeFromName(typeName);
            if (dummy != null)
            {
                object obj = Activator.CreateInstance(dummy, BindingFlags.CreateInstance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, null, null);
                if (info != null)
                {
                    IPrinterReaderResumer resumer = obj as IPrinterReaderResumer;
                    if (resumer != null)
                        resumer.ResumeReaderInfo(info);
                }
                return obj;
            }
            else
                return null;
        }

        /// <summary>
        /// Uses the simple assembly name, not the full display name, so GetTypeFromName can match
        /// it by name alone.
        /// </summary>
        public static string GetTypeName(Type type)
        {
            return type.FullName + "," + type.Assembly.GetName().Name;
        }

        /// <summary>
        /// Any ";info" suffix is stripped first. The input must contain a comma, otherwise parts[1]
        /// throws. Only assemblies already loaded in the current AppDomain are searched, and the
        /// first one whose simple name matches, ignoring case, is used.
        /// </summary>
        public static Type GetTypeFromName(string typeName)
        {
            int index = typeName.IndexOf(";");
            if (index > 0)
                typeName = typeName.Substring(0, index);
            string[] parts = typeName.Split(',');
            string classType = parts[0];
            string assemblyName = parts[1];
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            Assembly asm = null;
            foreach (var item in asms)
            {
                if (string.Equals(item.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase))
                {
                    asm = item;
                    break;
                }
            }
            if (asm != null)
                return asm.GetType(classType);
            else
                return null;
        }

        /// <summary>
        /// Produces "1;type-name;json". The version is fixed at "1", and the model is serialised
        /// with Newtonsoft.Json default settings.
        /// </summary>
        public static string SerializeModel(object model)
        {
            string version = "1";
            string tname = GetTypeName(model.GetType());
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
            return version + ";" + tname + ";" + json;
        }

        /// <summary>
        /// Splits at the first two ';' characters only, so semicolons inside the JSON are kept. The
        /// version field is read but not checked. Input with fewer than two separators returns
        /// null.
        /// </summary>
        public static object DeserializeModel(string content)
        {
            int lastIndex = 0;
            int pos = content.IndexOf(';', lastIndex);
            if (pos >= 0)
            {
                string version = content.Substring(lastIndex, pos - lastIndex);
                lastIndex = pos + 1;
                pos = content.IndexOf(';', lastIndex);
                if (pos >= 0)
                {
                    string tname = content.Substring(lastIndex, pos - lastIndex);
                    lastIndex = pos + 1;
                    string json = content.Substring(lastIndex);
                    Type type = GetTypeFromName(tname);
                    return Newtonsoft.Json.JsonConvert.DeserializeObject(json, type);
                }
            }
            return null;
        }
    }
}
