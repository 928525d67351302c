/*
 * Turns a parsed text template plus a data model into printable rows of cells, and wraps them in a
 * print document. GetPeltalinPrintDocument and ParseRows parse the template text with
 * TemplateTagParser and hand the tree to ConvertToRows. ConvertToRows walks the tree through the
 * private ParseRows, which expands item lists and rows, and ParseElement, which turns each element
 * into text, feed, line, image, QR code or barcode cells. Text is gathered in a StringBuilder
 * shared across siblings and flushed into a cell whenever a styled element or the row end needs
 * it. Rows wider than the printer line are split into several rows. Each call carries its own
 * TemplateBuildArgs, and the only static state is the daily usage-report stamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateTagProcessor : ITemplateProcessor
    {
        /// <summary>
        /// Field flags returned by ParseElement. NoField means the element held no field, Visible
        /// means at least one field was shown, and Invisible means a field or visibility check hid
        /// it, which drops the enclosing row or container.
        /// </summary>
        private const int FFlag_NoField = 0;
        private const int FFlag_FieldVisible = 1;
        private const int FFlag_FieldInvisible = 2;

        /// <summary>
        /// Holds the last day, as produced by GetCurrentDate, on which usage was reported. It is
        /// shared by all instances so the report fires at most once per day per process.
        /// </summary>
        private static long lastReportDate = 0;

        /// <summary>
        /// Packs today's local date into one number, year * 10000 + month * 100 + day, so a single
        /// long comparison tells whether the day has changed.
        /// </summary>
        private static long GetCurrentDate()
        {
            DateTime currentTime = DateTime.Now;
            return currentTime.Year * 10000 + currentTime.Month * 100 + currentTime.Day;
        }

        /// <summary>
        /// The reader must also implement IPrinterInfoProvider, because the cast below throws
        /// InvalidCastException otherwise. The template is passed through CheckTemplate before
        /// parsing, so the document's InputTemplate holds the possibly rewritten text.
        /// </summary>
        public PeltalinPrintDocument GetPeltalinPrintDocument(IPrintAdapter adapter, object model, ITextTemplatePrintDataProvider reader)
        {
            // 上报一下使用信息
            IPrinterInfoProvider provider = (IPrinterInfoProvider)reader;
            long currentDate = GetCurrentDate();
            long oldDateValue = lastReportDate;
            // CompareExchange lets only the thread that swaps the old stamp for today's report
            // usage. Any other thread that read the same old value fails the exchange and skips
            // the report.
            if (oldDateValue != currentDate && Interlocked.CompareExchange(ref lastReportDate, currentDate, oldDateValue) == oldDateValue)
            {
                provider.ReportUsed();
            }

            string template = reader.GetTemplate();
            // CheckTemplate receives the template by ref and may replace it before the parser sees
            // it.
            provider.CheckTemplate(model, ref template);
            TemplateTagParser tagParser = new TemplateTagParser();
            tagParser.Parse(template);

            IEnumerable<TemplateRow> rows = this.ConvertToRows(adapter, reader, model, tagParser);

            PeltalinPrintDocument document = PeltalinPrintDocument.Create(reader, model);
            // The same parsed tree feeds both the row conversion above and the rebuilt template
            // text stored here, with a null third argument to Build.
            document.CurrentTemplate = tagParser.Build(adapter, model, null);
            document.InputTemplate = template;
            document.Rows = rows;
            document.TagProviderName = provider.GetTypeName(reader.GetType());
            document.TagModel = provider.SerializeModel(model);

            return document;
        }

        /// <summary>
        /// This renders a template to plain text at the given width. Only text cells and line cells
        /// produce output, so images, codes and feeds are dropped, and every row ends with a line
        /// break.
        /// </summary>
        public static string TransferTemplate(string template, Object model, int lineCharCount)
        {
            // The line width reaches the row builder only through this provider, which is passed
            // as the reader to ParseRows below.
            TemplateTransferProvider transferProvider = new TemplateTransferProvider();
            transferProvider.LineCharCount = lineCharCount;

            TemplateTagProcessor processor = new TemplateTagProcessor();
            // No print adapter is needed for plain text, so null is passed through to the build
            // arguments.
            IEnumerable<TemplateRow> rows = processor.ParseRows(null, template, model, transferProvider);

            StringBuilder strB = new StringBuilder();
            foreach (TemplateRow row in rows)
            {
                foreach (var cell in row.Cells)
                {
                    var tcell = cell as TextCell;
                    if (tcell != null)
                        strB.Append(tcell.Text);
                    else
                    {
                        var lcell = cell as LineCell;
                        if (lcell != null)
                        {                            
                            // A line cell is written as the separator text that
                            // LineElement.GetSpliter builds from the cell's characters and
                            // character count.
                            string cellContent = LineElement.GetSpliter(lcell.SpliterChars, lcell.CharNumber);

                            strB.Append(cellContent);
                        }
                    }
                }

                strB.AppendLine();
            }

            return strB.ToString();
        }

        /// <summary>
        /// Parses the template and converts it in one step, without the usage report, template
        /// check or document wrapping done by GetPeltalinPrintDocument.
        /// </summary>
        public IEnumerable<TemplateRow> ParseRows(IPrintAdapter adapter, string template, object model, ITextTemplatePrintDataProvider reader)
        {
            TemplateTagParser tagParser = new TemplateTagParser();
            tagParser.Parse(template);

            return this.ConvertToRows(adapter, reader, model, tagParser);
        }

        /// <summary>
        /// Builds one document per model struct, each passed as the model to
        /// GetPeltalinPrintDocument. A null or empty sequence gives null rather than an empty list.
        /// </summary>
        public IEnumerable<PeltalinPrintDocument> GetPeltalinPrintDocuments(IPrintAdapter adapter, IEnumerable<TemplatePrintModelStruct> modelStructs, ITextTemplatePrintDataProvider reader)
        {
            // Count() enumerates the sequence once before the foreach enumerates it again.
            if ((modelStructs != null) && (modelStructs.Count() > 0))
            {
                List<PeltalinPrintDocument> docs = new List<PeltalinPrintDocument>();
                foreach (TemplatePrintModelStruct modelStruct in modelStructs)
                {
                    docs.Add(this.GetPeltalinPrintDocument(adapter, modelStruct, reader));
                }
                return docs;
            }
            return null;
        }

        /// <summary>
        /// Maps template alignment onto cell alignment. None and any value not listed fall back to
        /// Left.
        /// </summary>
        private static CellAlign ConvertAlign(ElementAlign align)
        {
            switch (align)
            {
                case ElementAlign.Left:
                    return CellAlign.Left;
                case ElementAlign.Center:
                    return CellAlign.Center;
                case ElementAlign.Right:
                    return CellAlign.Right;
            }
            return CellAlign.Left;
        }

        /// <summary>
        /// The named size modes map directly. A Normal size uses the numeric FontSizeValue instead:
        /// for example 15 gives Normal, 17 gives DoubleTall, 19 gives DoubleTallWide and 20 or more
        /// gives SuperLarge.
        /// </summary>
        private static FontSizeMode ConvertFontSize(TemplateAttributeList attrs)
        {
            switch (attrs.FontSize)
            {
                case ElementFontSize.Normal:
                    if (attrs.FontSizeValue >= 20)
                    {
                        return FontSizeMode.SuperLarge;
                    }
                    else if (attrs.FontSizeValue >= 18)
                    {
                        return FontSizeMode.DoubleTallWide;
                    }
                    else if (attrs.FontSizeValue >= 16)
                    {
                        return FontSizeMode.DoubleTall;
                    }
                    else
                    {
                        return FontSizeMode.Normal;
                    }
                case ElementFontSize.Middle:
                    return FontSizeMode.DoubleTall;
                case ElementFontSize.Large:
                    return FontSizeMode.DoubleTallWide;
                case ElementFontSize.SuperLarge:
                    return FontSizeMode.SuperLarge;
                default:
                    return FontSizeMode.Normal;
            }
        }

        /// <summary>
        /// Every text cell starts at normal size. Styles are applied afterwards by AssignAttributes
        /// or a placeholder's font override.
        /// </summary>
        private static TextCell CreateTextCell(string text)
        {
            return new TextCell(text) { FontSizeMode = FontSizeMode.Normal };
        }

        /// <summary>
        /// Pads one split line out to totalWidth with a spacer text cell. Nothing is added when the
        /// list is empty or already fills the width.
        /// </summary>
        private void FillTextColumn(CellAlign align, List<ITemplateCell> list, int totalWidth, int currentWidth)
        {
            if ((list != null) && (list.Count > 0) && (totalWidth > currentWidth))
            {
                int spaceCount = totalWidth - currentWidth;
                StringBuilder sb = new StringBuilder();
                switch (align)
                {
                    // Left alignment puts all the padding after the content.
                    case CellAlign.Left:
                        for (int index = 0; index < spaceCount; index++)
                            sb.Append(' ');
                        list.Add(CreateTextCell(sb.ToString()));
                        break;
                    case CellAlign.Center:
                        // Centring gives the odd extra space to the right side. For example, 5
                        // free columns give 2 leading spaces inserted at index 0 and 3 trailing
                        // spaces appended.
                        int preSpace = (spaceCount / 2);
                        if (preSpace > 0)
                        {
                            for (int index = 0; index < preSpace; index++)
                                sb.Append(' ');
                            list.Insert(0, CreateTextCell(sb.ToString()));
                            // Clears the builder so the trailing spacer does not also contain the
                            // leading spaces.
                            sb.Length = 0;
                        }
                        int suffixSpace = spaceCount - preSpace;
                        if (suffixSpace > 0)
                        {
                            for (int index = 0; index < suffixSpace; index++)
                                sb.Append(' ');
                            list.Add(CreateTextCell(sb.ToString()));
                        }
                        break;
                    // Right alignment puts all the padding before the content.
                    case CellAlign.Right:
                        for (int index = 0; index < spaceCount; index++)
                            sb.Append(' ');
                        list.Insert(0, CreateTextCell(sb.ToString()));
                        break;
                }
            }
        }

        /// <summary>
        /// Decides whether a row must be wrapped at the printer width. A non-text cell stops the
        /// scan and sets the width to -1, so such rows are never wrapped. A cell reporting size -2
        /// forces a wrap. Otherwise the summed cell sizes are compared with the width.
        /// </summary>
        private bool CheckTextCellWrap(List<ITemplateCell> list, int width)
        {
            int currentWidth = 0;
            foreach (ITemplateCell cell in list)
            {
                TextCell textCell = cell as TextCell;
                if (textCell == null)
                {
                    currentWidth = -1;
                    break;
                }

                int cellSize = textCell.CalcSize();
                if (cellSize == -2)
                    return true;

                currentWidth += cellSize;
            }

            return currentWidth > width;
        }

        /// <summary>
        /// Breaks a list of cells into lines that each fit width and pads every line to that width.
        /// An empty list yields one line made of width spaces, so a table column keeps its place in
        /// the row.
        /// </summary>
        private List<List<ITemplateCell>> SplitTextCells(List<ITemplateCell> list, int width)
        {
            List<List<ITemplateCell>> fullList = new List<List<ITemplateCell>>();
            if (list.Count == 0)
            {
                List<ITemplateCell> childList = new List<ITemplateCell>();
                char[] fillChars = new char[width];
                for (int index = 0; index < width; index++)
                    fillChars[index] = ' ';

                childList.Add(CreateTextCell(new string(fillChars)));
                fullList.Add(childList);
            }
            else
            {
                // The first non-left alignment found among the text cells becomes the alignment
                // for padding every line. Each such cell is reset to Left, so the alignment is
                // expressed only by the padding that FillTextColumn adds.
                CellAlign align = CellAlign.Left;
                foreach (ITemplateCell item in list)
                {
                    TextCell cell = item as TextCell;
                    if ((cell != null) && (cell.Align != CellAlign.Left))
                    {
                        if (align == CellAlign.Left)
                            align = cell.Align;
                        cell.Align = CellAlign.Left;
                    }
                }

                List<ITemplateCell> childList = new List<ITemplateCell>();

                int childWidth = 0;
                foreach (ITemplateCell item in list)
                {
                    TextCell cell = item as TextCell;
                    // Non-text cells such as images are kept on the current line and add nothing
                    // to its width.
                    if (cell == null)
                    {
                        childList.Add(item);
                        continue;
                    }

                    while (true)
                    {
                        TextCell newCell;
                        int usedWidth;
                        // CheckSplit is given whether the line is still empty and how much width
                        // is left. A false result means the cell fits whole and takes usedWidth. A
                        // true result means the cell's current text ends this line and newCell
                        // carries the rest onto the next one.
                        if (!cell.CheckSplit(childWidth == 0, width - childWidth, out usedWidth, out newCell))
                        {
                            childList.Add(cell);
                            childWidth += usedWidth;
                            break;
                        }

                        // A split can leave the current cell empty when nothing fitted, so only
                        // non-empty text is kept on the finished line.
                        if (!string.IsNullOrEmpty(cell.Text))
                            childList.Add(cell);
                        childWidth += usedWidth;
                        FillTextColumn(align, childList, width, childWidth);
                        fullList.Add(childList);
                        childList = new List<ITemplateCell>();

                        // Loops again with the remainder on a fresh line, so a long text can be
                        // split across any number of lines.
                        cell = newCell;
                        childWidth = 0;
                    }
                }
                // Flushes the last, partly filled line. It is padded with the same alignment as
                // the others.
                if (childList.Count > 0)
                {
                    FillTextColumn(align, childList, width, childWidth);
                    fullList.Add(childList);
                }
            }
            return fullList;
        }

        /// <summary>
        /// Bold and font size are always overwritten. Alignment is only changed for a non-default
        /// value, so an alignment already set on the cell is not reset to Left.
        /// </summary>
        private void AssignAttributes(TemplateAttributeList attrs, TextCell cell)
        {
            cell.IsBlod = attrs.IsBlod;
            if ((attrs.Align != ElementAlign.None) && (attrs.Align != ElementAlign.Left))
                cell.Align = TemplateTagProcessor.ConvertAlign(attrs.Align);

            cell.FontSizeMode = TemplateTagProcessor.ConvertFontSize(attrs);
        }

        /// <summary>
        /// Wraps the text in the element's prefix and suffix. For example, text "5" with prefix "x"
        /// and suffix "y" becomes "x5y". A null text becomes just the prefix or suffix, so a
        /// missing value can still print them.
        /// </summary>
        private bool CheckTextPrefix(TemplateAttributeList attrs, ref string text)
        {
            bool assigned = false;
            if (attrs.Prefix != null)
            {
                text = (text == null) ? attrs.Prefix : attrs.Prefix + text;
                assigned = true;
            }

            if (attrs.Suffix != null)
            {
                text = (text == null) ? attrs.Suffix : text + attrs.Suffix;
                assigned = true;
            }

            return assigned;
        }

        /// <summary>
        /// Merges a child's flag into the parent's. NoField is ignored, the first real flag is
        /// taken, and Visible wins over Invisible. So [Invisible, NoField] stays Invisible, while
        /// [Invisible, Visible] becomes Visible and keeps the row.
        /// </summary>
        private static void CombineFieldFlag(ref int flag, int comparand)
        {
            if (comparand > FFlag_NoField)
            {
                if (flag == FFlag_NoField)
                {
                    flag = comparand;
                }
                else if (comparand == FFlag_FieldVisible)
                {
                    flag = FFlag_FieldVisible;
                }
            }
        }

        /// <summary>
        /// An element with check fields is shown only when at least one of them formats to a
        /// non-empty value. An element without check fields is always shown. The local named
        /// isEmpty actually holds that visible result.
        /// </summary>
        private bool CheckElementVisible(TemplateBuildArgs args, IAllowAttributeElement element)
        {
            if ((element.AttributeList.CheckFields != null) && (element.AttributeList.CheckFields.Length > 0))
            {
                bool isEmpty = false;
                foreach (string fieldName in element.AttributeList.CheckFields)
                {
                    string value = args.FormatFieldValue(fieldName, null);
                    if (!string.IsNullOrEmpty(value))
                    {
                        isEmpty = true;
                        break;
                    }
                }
                return isEmpty;
            }
            return true;
        }

        /// <summary>
        /// Converts one element and its children into cells added to parent. Plain text and
        /// unstyled field values are appended to the shared sb so that neighbours merge into one
        /// text cell. Extra lines produced by table cells go into additionRows, which is shared by
        /// all cells of the row. The return value is the element's field flag.
        /// </summary>
        private int ParseElement(ITextTemplatePrintDataProvider provider, TemplateBuildArgs args, List<ITemplateCell> parent, ElementBase elem, bool checkFieldEmpty, ref StringBuilder sb, ref List<TemplateRow> additionRows)
        {
            // The element is pushed for the duration of the call, and the finally block pops it
            // even on the early returns below.
            args.PushCurrentElement(elem);

            int fieldFlag = FFlag_NoField;
            try
            {
                bool outputed = false;
                if (elem is TextElement)
                {
                    // 如果是文字，就直接缓存
                    TextElement textElement = (TextElement)elem;
                    if (sb == null)
                        sb = new StringBuilder();

                    string value = args.FormatTextValue(textElement);
                    if (!string.IsNullOrEmpty(value))
                    {
                        sb.Append(value);
                    }

                    outputed = true;
                }
                else if (elem is FieldElement)
                {
                    FieldElement fieldElement = (FieldElement)elem;

                    // 判断是否可见
                    if (!(fieldElement.IsLineVisible(args) && this.CheckElementVisible(args, fieldElement)))
                        return FFlag_FieldInvisible;

                    // 没有样式的才要走TextCell
                    if (!fieldElement.AttributeList.HasStyleValue)
                    {
                        string value = args.FormatFieldValue(fieldElement);
                        // Inside a CheckVisible container, an empty field value hides the whole
                        // container.
                        if (checkFieldEmpty && string.IsNullOrEmpty(value))
                            return FFlag_FieldInvisible;

                        this.CheckTextPrefix(fieldElement.AttributeList, ref value);
                        if (!string.IsNullOrEmpty(value))
                        {
                            if (sb == null)
                                sb = new StringBuilder();
                            sb.Append(value);
                        }

                        outputed = true;
                    }

                    // A styled field reaches this line too, so it is counted as visible even if
                    // its value later turns out empty outside a CheckVisible container.
                    fieldFlag = FFlag_FieldVisible;
                }

                if (!outputed)
                {
                    // Before a cell-producing element, buffered text is flushed into its own cell
                    // so the output keeps document order.
                    if ((sb != null) && (sb.Length > 0))
                    {
                        TextCell textCell = CreateTextCell(sb.ToString());
                        parent.Add(textCell);
                        sb.Length = 0;
                    }

                    List<TemplateRow> newRows = null;

                    if (elem is FieldElement)
                    {
                        FieldElement fieldElement = (FieldElement)elem;

                        // 输出当前格子
                        string value = args.FormatFieldValue(fieldElement);
                        this.CheckTextPrefix(fieldElement.AttributeList, ref value);
                        if (!string.IsNullOrEmpty(value))
                        {
                            TextCell textCell = CreateTextCell(value);
                            this.AssignAttributes(fieldElement.AttributeList, textCell);
                            parent.Add(textCell);
                        }
                        else if (checkFieldEmpty)
                        {
                            return FFlag_FieldInvisible;
                        }
                    }
                    else if (elem is FeedElement)
                    {
                        FeedElement feedElement = (FeedElement)elem;
                        FeedCell cell = new FeedCell();
                        cell.RowNumber = feedElement.RowCount;
                        parent.Add(cell);
                    }
                    else if (elem is LineElement)
                    {
                        LineElement lineElement = (LineElement)elem;
                        LineCell cell = new LineCell();
                        cell.CharNumber = lineElement.CharCount;
                        cell.SpliterChars = lineElement.SpliterChars;
                        parent.Add(cell);
                    }
                    else if (elem is PlaceholderElement)
                    {
                        PlaceholderElement placeElement = (PlaceholderElement)elem;
                        PlaceholderType type = placeElement.Type;

                        List<ITemplateCell> childCellList = new List<ITemplateCell>();
                        FontSizeMode? childFontMode = null;

                        // Block placeholders check their own check fields before parsing their
                        // children. CheckVisible placeholders pass true so that any empty child
                        // field hides the whole container. The remaining types only set a font
                        // override.
                        if (type == PlaceholderType.Block)
                        {
                            if (!this.CheckElementVisible(args, placeElement))
                                return FFlag_FieldInvisible;

                            foreach (ElementBase child in placeElement.Children)
                                TemplateTagProcessor.CombineFieldFlag(ref fieldFlag, this.ParseElement(provider, args, childCellList, child, false, ref sb, ref newRows));
                        }
                        else if (type == PlaceholderType.CheckVisible)
                        {
                            // 隐藏容器
                            foreach (ElementBase child in placeElement.Children)
                                TemplateTagProcessor.CombineFieldFlag(ref fieldFlag, this.ParseElement(provider, args, childCellList, child, true, ref sb, ref newRows));
                        }
                        else
                        {
                            switch (type)
                            {
                                case PlaceholderType.DoubleHeight:
                                    childFontMode = FontSizeMode.DoubleTall;
                                    break;
                                case PlaceholderType.DoubleSize:
                                    childFontMode = FontSizeMode.DoubleTallWide;
                                    break;
                            }

                            foreach (ElementBase child in placeElement.Children)
                                TemplateTagProcessor.CombineFieldFlag(ref fieldFlag, this.ParseElement(provider, args, childCellList, child, false, ref sb, ref newRows));
                        }

                        // If children hid the container and no child field was visible, the
                        // placeholder and everything it produced is dropped.
                        if (fieldFlag == FFlag_FieldInvisible)
                            return FFlag_FieldInvisible;

                        // Text still buffered from the children belongs inside the placeholder, so
                        // it is flushed into the child list and receives the placeholder's
                        // attributes.
                        if ((sb != null) && (sb.Length > 0))
                        {
                            TextCell textCell = CreateTextCell(sb.ToString());
                            childCellList.Add(textCell);
                            sb.Length = 0;
                        }

                        if (!string.IsNullOrEmpty(placeElement.AttributeList.Prefix))
                            childCellList.Insert(0, TemplateTagProcessor.CreateTextCell(placeElement.AttributeList.Prefix));
                        if (!string.IsNullOrEmpty(placeElement.AttributeList.Suffix))
                            childCellList.Add(TemplateTagProcessor.CreateTextCell(placeElement.AttributeList.Suffix));

                        // Only text cells take the placeholder's style. A DoubleHeight or
                        // DoubleSize placeholder overrides whatever font size AssignAttributes
                        // set.
                        foreach (ITemplateCell cell in childCellList)
                        {
                            TextCell textCell = cell as TextCell;
                            if (textCell != null)
                            {
                                this.AssignAttributes(placeElement.AttributeList, textCell);
                                if (childFontMode.HasValue)
                                    textCell.FontSizeMode = childFontMode.Value;
                            }
                        }

                        parent.AddRange(childCellList);
                    }
                    else if (elem is ImageElement)
                    {
                        ImageElement imageElement = (ImageElement)elem;
                        if (!this.CheckElementVisible(args, imageElement))
                            return FFlag_FieldInvisible;

                        // The image content is the concatenation of literal text and field values
                        // among the children. Other child elements are ignored.
                        StringBuilder child = new StringBuilder();
                        foreach (ElementBase item in imageElement.Children)
                        {
                            TextElement textItem = item as TextElement;
                            if (textItem != null)
                            {
                                child.Append(textItem.Value);
                            }
                            else
                            {
                                FieldElement fieldItem = item as FieldElement;
                                if (fieldItem != null)
                                {
                                    string value = args.FormatFieldValue(fieldItem);
                                    child.Append(value);
                                }
                            }
                        }
                        // Empty content yields no cell but keeps the flag gathered so far, so the
                        // row is not hidden.
                        if (child.Length <= 0)
                            return fieldFlag;

                        CellAlign align = TemplateTagProcessor.ConvertAlign(imageElement.AttributeList.Align);
                        var size = imageElement.AttributeList.Size;
                        string content = child.ToString();
                        ITemplateCell cell = null;

                        IPrinterInfoProvider infoProvider = provider as IPrinterInfoProvider;
                        switch (imageElement.Type)
                        {
                            case ImageType.Img:
                                // With an info provider the content is mapped to an image path. A
                                // null path means no image cell is produced.
                                if (infoProvider != null)
                                    content = infoProvider.GetPrinterImagePath(content);
                                if (content != null)
                                {
                                    ImageCell imageCell = new ImageCell(content) { Align = align };
                                    // Padding is a tenth of the cell width. For example, a width
                                    // of 200 gives a padding of 20.
                                    imageCell.Padding = imageCell.Width / 10;
                                    cell = imageCell;
                                }
                                break;

                            case ImageType.Qrc:
                                if (infoProvider != null)
                                    infoProvider.CheckQrcContent(ref content);
                                // A template size, when given, sets the QR code dimensions.
                                // Otherwise the cell's own defaults apply.
                                if (size.IsEmpty)
                                    cell = new QRCodeCell(content);
                                else
                                    cell = new QRCodeCell(content, size.Width, size.Height);
                                ((QRCodeCell)cell).Align = align;
                                ((QRCodeCell)cell).Padding = ((QRCodeCell)cell).Width / 10;
                                break;

                            case ImageType.Barcode:
                                // Characters at or above 128 are removed first. The barcode uses
                                // CODE128 at 180 by 60 unless the template gives a size.
                                this.CheckAsciiString(ref content);
                                if (size.IsEmpty)
                                    cell = new BarcodeCell(BarcodeType.CODE128, content, 180, 60);
                                else
                                    cell = new BarcodeCell(BarcodeType.CODE128, content, size.Width, size.Height);
                                ((BarcodeCell)cell).Align = align;
                                break;

                        }
                        if (cell == null)
                            return fieldFlag;

                        if (infoProvider != null)
                        {
                            var imgCell = cell as ImageCell;
                            if (imgCell != null)
                                imgCell.PointInRow = 384;
                        }

                        parent.Add(cell);
                    }
                    else if (elem is TableCellElement)
                    {
                        TableCellElement cellElement = (TableCellElement)elem;
                        List<ITemplateCell> childCellList = new List<ITemplateCell>();

                        foreach (ElementBase child in cellElement.Children)
                            CombineFieldFlag(ref fieldFlag, this.ParseElement(provider, args, childCellList, child, false, ref sb, ref newRows));
                        if (fieldFlag == FFlag_FieldInvisible)
                            return FFlag_FieldInvisible;

                        if ((sb != null) && (sb.Length > 0))
                        {
                            TextCell textCell = CreateTextCell(sb.ToString());
                            childCellList.Add(textCell);
                            sb.Length = 0;
                        }

                        // A table cell with a width is split into lines of that width. The first
                        // line joins the current row, and further lines fill the continuation rows
                        // shared with the row's other columns.
                        if (cellElement.Width > 0)
                        {
                            List<List<ITemplateCell>> list = this.SplitTextCells(childCellList, cellElement.Width);
                            int rowCount = list.Count;
                            // addCount is the number of lines this column can place in rows that
                            // already exist: the main row plus any continuation rows created by
                            // earlier columns.
                            int addCount = (additionRows == null) ? 1 : additionRows.Count + 1;

                            int maxCount = (rowCount > addCount) ? addCount : rowCount;
                            for (int index = 0; index < maxCount; index++)
                            {
                                List<ITemplateCell> theRow = list[index];
                                if (index == 0)
                                {
                                    parent.AddRange(theRow);
                                }
                                else
                                {
                                    additionRows[index - 1].Cells.AddRange(theRow);
                                }
                            }

                            if (rowCount > addCount)
                            {
                                if (additionRows == null)
                                    additionRows = new List<TemplateRow>();

                                StringBuilder space = new StringBuilder();
                                for (int index = 0; index < cellElement.Index; index++)
                                {
                                    int width = cellElement.Table.ColumnWidths[index];
                                    for (int charIndex = 0; charIndex < width; charIndex++)
                                        space.Append(' ');
                                }
                                string preSpace = space.ToString();

                                for (int index = addCount; index < rowCount; index++)
                                {
                                    TemplateRow row = new TemplateRow();
                                    row.Cells.Add(CreateTextCell(preSpace));
                                    row.Cells.AddRange(list[index]);
                                    additionRows.Add(row);
                                }
                            }
                            else if (rowCount < addCount)
                            {
                                StringBuilder space = new StringBuilder();
                                int spaceCount = cellElement.Width;
                                for (int index = 0; index < spaceCount; index++)
                                    space.Append(' ');
                                string lastSpace = space.ToString();

                                for (int index = rowCount; index < addCount; index++)
                                {
                                    additionRows[index - 1].Cells.Add(CreateTextCell(lastSpace));
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                args.PopCurrentElement(elem);
            }
            return fieldFlag;
        }

        /// <summary>
        /// Removes every character at or above 128 and keeps the rest in order. For example, "A", a
        /// non-ASCII letter, then "B" becomes "AB". The builder is created only at the first such
        /// character, and the string is replaced only if something was removed.
        /// </summary>
        private void CheckAsciiString(ref string content)
        {
            if (!string.IsNullOrEmpty(content))
            {
                StringBuilder sb = null;
                int count = content.Length;
                for (int index = 0; index < count; index++)
                {
                    char achar = content[index];
                    if (achar >= 128)
                    {
                        if (sb == null)
                        {
                            sb = new StringBuilder(count - 1);
                            if (index > 0)
                                sb.Append(content, 0, index);
                        }
                    }
                    else if (sb != null)
                    {
                        sb.Append(achar);
                    }
                }

                if (sb != null)
                    content = sb.ToString();
            }
        }

        /// <summary>
        /// Walks a list of elements and adds finished rows to rows. It recurses through item lists
        /// and tables, so nested lists are expanded in document order. A line width of -1, used
        /// when the provider gives no printer info, disables wrapping.
        /// </summary>
        private void ParseRows(ITextTemplatePrintDataProvider provider, TemplateBuildArgs args, List<TemplateRow> rows, IEnumerable<ElementBase> children)
        {
            IPrinterInfoProvider infoProvider = provider as IPrinterInfoProvider;
            int lineCharCount = -1;
            if (infoProvider != null)
                lineCharCount = infoProvider.LineCharCount;

            foreach (ElementBase element in children)
            {
                args.PushCurrentElement(element);
                try
                {
                    if (element is RowElement)
                    {
                        RowElement rowElement = (RowElement)element;

                        TemplateRow newRow = new TemplateRow();
                        StringBuilder sb = null;
                        List<TemplateRow> additionRows = null;
                        int fieldFlag = 0;
                        foreach (ElementBase child in rowElement.Children)
                            TemplateTagProcessor.CombineFieldFlag(ref fieldFlag, this.ParseElement(provider, args, newRow.Cells, child, false, ref sb, ref additionRows));
                        // A row is dropped when a field hid it and no other field in it was
                        // visible.
                        if (fieldFlag == FFlag_FieldInvisible)
                            continue;

                        if ((sb != null) && (sb.Length > 0))
                        {
                            TextCell textCell = TemplateTagProcessor.CreateTextCell(sb.ToString());
                            newRow.Cells.Add(textCell);
                            sb.Length = 0;
                        }

                        // Rows that are too wide for the printer line are split. The first line
                        // replaces the row's cells, and the rest are appended after any
                        // continuation rows that table cells already produced.
                        if ((lineCharCount > 0) && (newRow.Cells.Count > 0) && this.CheckTextCellWrap(newRow.Cells, lineCharCount))
                        {
                            var splitList = this.SplitTextCells(newRow.Cells, lineCharCount);
                            if ((splitList != null) && (splitList.Count > 1))
                            {
                                newRow.Cells.Clear();
                                newRow.Cells.AddRange(splitList[0]);

                                if (additionRows == null)
                                    additionRows = new List<TemplateRow>();

                                for (int index = 1; index < splitList.Count; index++)
                                {
                                    TemplateRow row = new TemplateRow();
                                    row.Cells.AddRange(splitList[index]);
                                    additionRows.Add(row);
                                }
                            }
                        }

                        rows.Add(newRow);
                        if ((additionRows != null) && (additionRows.Count > 0))
                            rows.AddRange(additionRows);
                    }
                    else if (element is ItemListElement)
                    {
                        // 循环变量值了
                        ItemListElement itemElement = (ItemListElement)element;
                        // A list value that is missing or not enumerable skips the list element
                        // entirely.
                        IEnumerable itemList = TemplateFieldManager.GetListValue(args, itemElement.Name) as IEnumerable;
                        if (itemList == null)
                            continue;

                        // The current collection, index and previous instance are saved here and
                        // restored after the loop, so a nested list does not disturb the state of
                        // the outer one.
                        IEnumerable oldCollection = args.CurrentCollection;
                        args.CurrentCollection = itemList;
                        int oldCollectionIndex = args.CurrentCollectionIndex;
                        // The index starts at -1 and is incremented before each item, so the first
                        // item sees index 0.
                        args.CurrentCollectionIndex = -1;
                        object oldPreInstance = args.PreviousInstance;
                        args.PreviousInstance = null;

                        ITemplateElementFilter filter = TemplateFieldManager.GetListFilter(args, itemElement.Name);

                        args.PushRoute(null);

                        foreach (object item in itemList)
                        {
                            args.CurrentCollectionIndex++;
                            // Each item sees the instance that was current before it as its
                            // previous instance.
                            args.PreviousInstance = args.CurrentInstance;

                            object newInstance = item;

                            args.CurrentInstance = newInstance;
                            IEnumerable<ElementBase> itemChildren = null;

                            // Items that can be matched against a selector use that selector's
                            // children. Otherwise the list's filter may pick the children and may
                            // replace the item or null it out, and the list's own children are the
                            // fallback.
                            ISelectorSource selectorSource = newInstance as ISelectorSource;
                            if (selectorSource != null)
                            {
                                SelectorElement selector = itemElement.MatchSelector(selectorSource);
                                if (selector != null)
                                    itemChildren = selector.Children;
                            }

                            if (itemChildren == null)
                            {
                                if (filter != null)
                                    itemChildren = filter.FilterElements(args, itemElement, ref newInstance);

                                if (itemChildren == null)
                                    itemChildren = itemElement.Children;
                            }

                            // A filter that sets the instance to null skips that item.
                            if (newInstance != null)
                            {
                                args.CurrentInstance = newInstance;
                                this.ParseRows(provider, args, rows, itemChildren);
                            }
                        }

                        args.PopRoute();

                        args.PreviousInstance = oldPreInstance;
                        args.CurrentCollectionIndex = oldCollectionIndex;
                        args.CurrentCollection = oldCollection;
                    }
                    else if (element is TableElement)
                    {
                        TableElement tableElement = (TableElement)element;
                        // Tables add no rows of their own. Their children, which are rows, are
                        // parsed at this same level.
                        ParseRows(provider, args, rows, tableElement.Children);
                    }
                }
                finally
                {
                    args.PopCurrentElement(element);
                }
            }
        }

        /// <summary>
        /// Creates the build arguments for one model and runs the row walk, with the provider's
        /// hooks before and after. When isRetry is true, a centred double-size marker row is
        /// appended. The provider's LastEmptyLine count of blank rows is added at the end.
        /// </summary>
        public IEnumerable<TemplateRow> ConvertToRows(IPrintAdapter printAdapter, ITextTemplatePrintDataProvider provider, object instance, TemplateTagParser parser, bool isRetry = false)
        {
            TemplateBuildArgs args = new TemplateBuildArgs(parser, printAdapter, instance, null, null);

            List<TemplateRow> rows = new List<TemplateRow>();
            IPrinterInfoProvider infoProvider = provider as IPrinterInfoProvider;
            if (infoProvider != null)
                infoProvider.BeforeParseRows(args, instance, rows);

            this.ParseRows(provider, args, rows, parser.Root.Children);

            if (infoProvider != null)
                infoProvider.AfterParseRow(args, instance, rows);

            if (isRetry)
            {
                // The marker row comes after AfterParseRow and before the trailing blank rows, so
                // the hook never sees it.
                TemplateRow empty = new TemplateRow();
                empty.Cells.Add(new TextCell("【重打印!】") { Align = CellAlign.Center, FontSizeMode = FontSizeMode.DoubleTallWide });
                rows.Add(empty);
            }

            int preEmptyLine = 0;
            if (infoProvider != null)
                preEmptyLine = infoProvider.LastEmptyLine;
            for (int index = 0; index < preEmptyLine; index++)
            {
                rows.Add(new TemplateRow());
            }

            return rows;
        }
    }
}
