/*
 * Turns a parsed tag template and a data model into printable rows of cells, and packs those rows
 * into a print document. GetPeltalinPrintDocument and TransferTemplate both go through
 * ConvertToRows. ConvertToRows walks the template tree in ParseRows (rows, item lists, tables,
 * blocks) and passes each row's contents to the recursive ParseElement. Inline text collects in a
 * StringBuilder passed by reference and becomes one text cell whenever another kind of element
 * follows, so cell order matches template order. Overflowing lines are split by SplitTextCells and
 * padded by FillTextColumn; the extra lines go into a row list appended after the main row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Linq;

using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Holds no instance state, only the static daily-report stamp, so a fresh instance, as
    /// TransferTemplate creates, behaves like any other.
    /// </summary>
    public class TemplateTagProcessor : ITemplateProcessor
    {
        /// <summary>
        /// Day, as a yyyymmdd number, on which ReportUsed last ran. It is static, so it is shared
        /// by every instance in the process. It starts at 0, so the first document processed
        /// triggers a report.
        /// </summary>
        private static long lastReportDate = 0;

        /// <summary>
        /// Result codes of ParseElement, merged by CombineFieldFlag. NoField means the element held
        /// no field. Visible means at least one field is shown. Invisible means fields were present
        /// but were hidden or empty.
        /// </summary>
        private const int FFlag_NoField = 0;
        private const int FFlag_FieldVisible = 1;
        private const int FFlag_FieldInvisible = 2;


        /// <summary>
        /// Encodes today's local date as year * 10000 + month * 100 + day, so month 3 and day 5 add
        /// 305. The value changes once per calendar day and is only compared, never parsed back.
        /// </summary>
        private static long GetCurrentDate()
        {
            var date = DateTime.Now;
            return date.Year * 10000 + date.Month * 100 + date.Day;
        }

        /// <summary>
        /// Builds one print document. It reports usage at most once per day change, tells the
        /// provider the printer size, lets the provider rewrite the template, then parses it once
        /// and uses that parser for both the rows and the rebuilt template text. The reader must
        /// also implement IPrinterInfoProvider, because the direct cast throws otherwise.
        /// </summary>
        public PeltalinPrintDocument GetPeltalinPrintDocument(IPrintAdapter adapter, Object model, ITextTemplatePrintDataProvider reader)
        {
            var destProvider = (IPrinterInfoProvider)reader;

            long now = GetCurrentDate();
            long report = lastReportDate;


            // The stamp is copied into report first. CompareExchange then writes now only if
            // lastReportDate still equals that copy, so when several threads see a new day at
            // once, only the one that wins the swap calls ReportUsed.
            if (report != now)
            {
                if (Interlocked.CompareExchange(ref lastReportDate, now, report) == report)
                {
                    destProvider.ReportUsed();
                }
            }
            // With a null adapter the null-conditional access passes a null size instead of
            // throwing.
            destProvider.SetClientPrinterSize(adapter?.PrintSize);


            var template = reader.GetTemplate();

            // CheckTemplate may replace the template through ref. It runs before parsing, so the
            // rows, CurrentTemplate and InputTemplate all reflect the checked text.
            destProvider.CheckTemplate(model, ref template);
           

            var parser = new TemplateTagParser();
            parser.Parse(template);

            // ConvertToRows is called without isRetry here, so these rows get no reprint banner.
            var rows = ConvertToRows(adapter, reader, model, parser);

            PeltalinPrintDocument doc = PeltalinPrintDocument.Create(reader, model);
            doc.CurrentTemplate = parser.Build(adapter, model);
            doc.InputTemplate = template;
            doc.Rows = rows;
            doc.TagProviderName = PrinterRetryUtils.GetReaderTypeName(reader);
            doc.TagModel = PrinterRetryUtils.SerializeModel(model);

            return doc;
        }

        /// <summary>
        /// Renders a template as plain text, with the transfer provider's LineCharCount set to the
        /// requested width. No adapter is passed. Only text cells and line cells produce output;
        /// feed, image, QR code and barcode cells are skipped, but a row holding only such cells
        /// still ends with a newline.
        /// </summary>
        public static string TransferTemplate(string template, Object model, int lineCharCount)
        {
            TemplateTransferProvider transferProvider = new TemplateTransferProvider();
            transferProvider.LineCharCount = lineCharCount;

            TemplateTagProcessor processor = new TemplateTagProcessor();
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
                            // A line cell becomes the separator text that LineElement.GetSpliter
                            // builds from its characters and CharNumber.
                            string cellContent = LineElement.GetSpliter(lcell.SpliterChars, lcell.CharNumber);

                            strB.Append(cellContent);
                        }
                    }
                }

                // Each row ends its own line, so an empty row, such as one of the trailing blank
                // rows from ConvertToRows, yields an empty line.
                strB.AppendLine();
            }

            return strB.ToString();
        }

        /// <summary>
        /// Parses and converts in one step without building a document or running the daily usage
        /// check. TransferTemplate calls it with a null adapter.
        /// </summary>
        public IEnumerable<TemplateRow> ParseRows(IPrintAdapter adapter, string template, object model,
            ITextTemplatePrintDataProvider reader)
        {
            TemplateTagParser parser = new TemplateTagParser();
            parser.Parse(template);
            return ConvertToRows(adapter, reader, model, parser);
        }

        /// <summary>
        /// Returns null, not an empty list, when the sequence is null or empty. Otherwise it
        /// returns one document per struct, each passed as the model and each going through the
        /// daily usage check. Count() enumerates the sequence once before the foreach enumerates it
        /// again.
        /// </summary>
        public IEnumerable<PeltalinPrintDocument> GetPeltalinPrintDocuments(IPrintAdapter adapter, IEnumerable<TemplatePrintModelStruct> modelStructs, ITextTemplatePrintDataProvider reader)
        {
            if (modelStructs != null && modelStructs.Count() > 0)
            {
                List<PeltalinPrintDocument> docs = new List<PeltalinPrintDocument>();
                foreach (var modelStruct in modelStructs)
                {
                    docs.Add(GetPeltalinPrintDocument(adapter, modelStruct, reader));
                }

                return docs;
            }
            return null;
        }

        /// <summary>
        /// ElementAlign.None and any value not listed fall back to Left.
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
        /// Named sizes map directly. For Normal, the numeric FontSizeValue picks the mode instead:
        /// 20 or more gives SuperLarge, 18 up to below 20 gives DoubleTallWide, 16 up to below 18
        /// gives DoubleTall, and anything lower gives Normal. For example, Normal with value 17
        /// gives DoubleTall.
        /// </summary>
        private static FontSizeMode ConvertFontSize(TemplateAttributeList attrs)
        {
            switch (attrs.FontSize)
            {
                case ElementFontSize.Normal:
                    if (attrs.FontSizeValue >= 20)
                        return FontSizeMode.SuperLarge;
                    else if (attrs.FontSizeValue >= 18)
                        return FontSizeMode.DoubleTallWide;
                    else if (attrs.FontSizeValue >= 16)
                        return FontSizeMode.DoubleTall;
                    else
                        return FontSizeMode.Normal;
                case ElementFontSize.Middle:
                    return FontSizeMode.DoubleTall;
                case ElementFontSize.Large:
                    return FontSizeMode.DoubleTallWide;
                case ElementFontSize.SuperLarge:
                    return FontSizeMode.SuperLarge;
            }

            return FontSizeMode.Normal;
        }

        /// <summary>
        /// Text cells start at Normal size; callers apply tag attributes afterwards where the
        /// template carries them.
        /// </summary>
        private static TextCell CreateTextCell(string text)
        {
            return new TextCell(text) { FontSizeMode = FontSizeMode.Normal };
        }

        /// <summary>
        /// 填充文本列表
        /// </summary>
        /// <param name="align">对齐方式</param>
        /// <param name="list">列表</param>
        /// <param name="totalWidth">总宽度</param>
        /// <param name="currentWidth">已使用宽度</param>
        private void FillTextColumn(CellAlign align, List<ITemplateCell> list, int totalWidth, int currentWidth)
        {
            // Pads a line of cells up to totalWidth with one space-only cell placed by align. Left
            // appends it, Right prepends it, and Center puts the floor half in front and the rest
            // behind, so 5 spare columns become 2 before and 3 after. Nothing is added for a null
            // or empty list, or when the line is already full or overfull.
            if (list != null)
            {
                if (list.Count > 0)
                {
                    if (totalWidth > currentWidth)
                    {
                        int removeWidth = totalWidth - currentWidth;
                        StringBuilder strB = new StringBuilder();
                        switch (align)
                        {
                            case CellAlign.Left:
                                for (int i = 0; i < removeWidth; i++)
                                {
                                    strB.Append(' ');
                                }
                                list.Add(CreateTextCell(strB.ToString()));
                                break;
                            case CellAlign.Center:
                                // With exactly one spare column firstWidth is 0, so only a single
                                // trailing space cell is added.
                                int firstWidth = removeWidth / 2;
                                if (firstWidth > 0)
                                {
                                    for (int i = 0; i < firstWidth; i++)
                                    {
                                        strB.Append(' ');
                                    }
                                    list.Insert(0, CreateTextCell(strB.ToString()));
                                    strB.Length = 0;
                                }
                                int lastWidth = removeWidth - firstWidth;
                                if (lastWidth > 0)
                                {
                                    for (int i = 0; i < lastWidth; i++)
                                    {
                                        strB.Append(' ');
                                    }
                                    list.Add(CreateTextCell(strB.ToString()));
                                }
                                break;
                            case CellAlign.Right:
                                for (int i = 0; i < removeWidth; i++)
                                {
                                    strB.Append(' ');
                                }
                                list.Insert(0, CreateTextCell(strB.ToString()));
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查文本单元的文本是否折行
        /// </summary>
        /// <param name="list"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private bool CheckTextCellWrap(List<ITemplateCell> list, int width)
        {
            // Sums CalcSize over the text cells and reports a wrap when the sum exceeds width; a
            // size of -2 from any cell reports a wrap at once. The first non-text cell sets the
            // total to -1 and stops the scan. That makes the result false for any non-negative
            // width unless an earlier text cell already returned -2.
            int total = 0;
            foreach (var cell in list)
            {
                var tcell = cell as TextCell;
                if (tcell == null)
                {
                    total = -1;
                    break;
                }
                int old = tcell.CalcSize();

                if (old == -2)
                {
                    return true;
                }

                total += old;
            }

            return total > width;
        }

        /// <summary>
        /// 拆分文本单元
        /// </summary>
        /// <param name="list"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private List<List<ITemplateCell>> SplitTextCells(List<ITemplateCell> list, int width)
        {
            // Splits a line of cells into lines width columns wide. The result is never empty: an
            // empty input gives one blank line, and a non-empty input ends with a line that still
            // holds cells.
            List<List<ITemplateCell>> ret = new List<List<ITemplateCell>>();

            // An empty cell list still yields one line of width spaces, so a table column with no
            // content keeps its space in the row.
            if (list.Count == 0)
            {
                List<ITemplateCell> nlist = new List<ITemplateCell>();
                char[] chars = new char[width];
                for (int i = 0; i < width; i++)
                    chars[i] = ' ';
                nlist.Add(CreateTextCell(new string(chars)));

                ret.Add(nlist);
            }
            else
            {
                // The first non-Left alignment among the text cells becomes the line's alignment,
                // and every text cell is reset to Left. This way alignment is applied once per
                // line through FillTextColumn padding, not by each cell.
                var align = CellAlign.Left;
                foreach (var cell in list)
                {
                    var tcell = cell as TextCell;
                    if (tcell != null)
                    {
                        if (tcell.Align != CellAlign.Left)
                        {
                            if (align == CellAlign.Left)
                                align = tcell.Align;
                            tcell.Align = CellAlign.Left;
                        }
                    }
                }

                List<ITemplateCell> newList = new List<ITemplateCell>();
                int currentWidth = 0;
                foreach (var cell in list)
                {
                    var tcell = cell as TextCell;
                    // Non-text cells are kept in order but add nothing to currentWidth.
                    if (tcell == null)
                    {
                        newList.Add(cell);
                    }
                    else
                    {
                        bool add = false;
                        do
                        {
                            add = false;
                            int ow; TextCell otcell;
                            // CheckSplit receives whether the line is still empty and how many
                            // columns remain. When it returns true, ow is counted as used, the
                            // line is padded and closed, and the remainder otcell is carried to a
                            // fresh line. This repeats until a piece fits without splitting.
                            if (tcell.CheckSplit(currentWidth == 0, width - currentWidth, out ow, out otcell))
                            {
                                // A piece with empty text is left out, but the line is still
                                // closed and padded.
                                if (!string.IsNullOrEmpty(tcell.Text))
                                    newList.Add(tcell);
                                currentWidth += ow;

                                FillTextColumn(align, newList, width, currentWidth);
                                ret.Add(newList);
                                newList = new List<ITemplateCell>();
                                tcell = otcell;
                                currentWidth = 0;
                                add = true;
                            }
                            else
                            {
                                newList.Add(tcell);
                                currentWidth += ow;
                            }
                        } while (add);
                    }
                }

                // The last, partly filled line is padded the same way as the earlier ones.
                if (newList.Count > 0)
                {
                    FillTextColumn(align, newList, width, currentWidth);
                    ret.Add(newList);
                }
            }


            return ret;
        }

        /// <summary>
        /// Bold, multicolour and background flags and the font size are always overwritten.
        /// Alignment changes only when the attribute is neither None nor Left, so those two keep
        /// the cell's current alignment.
        /// </summary>
        private void AssignAttributes(TemplateAttributeList attrs, TextCell cell)
        {
            cell.IsBlod = attrs.IsBlod;
            cell.IsMultiColor = attrs.IsMultiColor;
            cell.IsBgColor = attrs.IsBgColor;
            if (attrs.Align != ElementAlign.None && attrs.Align != ElementAlign.Left)
                cell.Align = ConvertAlign(attrs.Align);
            cell.FontSizeMode = ConvertFontSize(attrs);
        }

        /// <summary>
        /// Wraps text in the attribute's prefix and suffix; prefix "(" and suffix ")" around "5"
        /// give "(5)". A null text becomes just the prefix or suffix, and an empty but non-null
        /// prefix still counts as applied. Returns whether either one was applied.
        /// </summary>
        private bool CheckTextPrefix(TemplateAttributeList attrs, ref string text)
        {
            bool ret = false;
            if (attrs.Prefix != null)
            {
                text = text == null ? attrs.Prefix : attrs.Prefix + text;
                ret = true;
            }
            if (attrs.Suffix != null)
            {
                text = text == null ? attrs.Suffix : text + attrs.Suffix;
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Merges a child's result into flag. A NoField child changes nothing, the first field
        /// result sets the flag, and once any child reports Visible the flag stays Visible. So
        /// children Invisible, NoField, Visible give Visible, while Invisible, Invisible give
        /// Invisible.
        /// </summary>
        private static void CombineFieldFlag(ref int flag, int comparand)
        {
            if (comparand > 0)
            {
                if (flag == FFlag_NoField)
                    flag = comparand;
                else if (comparand == FFlag_FieldVisible)
                    flag = FFlag_FieldVisible;
            }
        }

        /// <summary>
        /// An element without an attribute list counts as visible.
        /// </summary>
        private bool CheckElementVisible(TemplateBuildArgs args, IAllowAttributeElement element)
        {
            if (element.AttributeList != null)
                return element.AttributeList.CheckElementVisible(args);

            return true;
        }

        /// <summary>
        /// Turns one template element into cells appended to parent and returns a field flag. Plain
        /// text and unstyled field values are added to the shared sb, so adjacent inline pieces
        /// form a single cell. Any other element first flushes sb into a cell, which keeps output
        /// order. Overflow lines of table cells go to additionRows for the enclosing row. The
        /// element is pushed on args for the call and popped in finally, so early returns still pop
        /// it.
        /// </summary>
        private int ParseElement(ITextTemplatePrintDataProvider provider, TemplateBuildArgs args, List<ITemplateCell> parent, ElementBase elem, bool checkFieldEmpty, ref StringBuilder sb, ref List<TemplateRow> additionRows)
        {
            args.PushCurrentElement(elem);

            int fieldFlag = FFlag_NoField;
            try
            {
                bool appended = false;
                if (elem is TextElement)
                {
                    var textElem = (TextElement)elem;
                    // sb is created lazily and belongs to the caller, which flushes whatever text
                    // remains after its last child.
                    if (sb == null)
                        sb = new StringBuilder();
                    var text = args.FormatTextValue(textElem);
                    if (!string.IsNullOrEmpty(text))
                        sb.Append(text);
                    appended = true;
                }
                else if (elem is FieldElement)
                {
                    var fieldElem = (FieldElement)elem;

                    // A hidden field returns Invisible before anything is appended.
                    if (!fieldElem.IsLineVisible(args) || !this.CheckElementVisible(args, fieldElem))//IsLineVisible
                    {
                        return FFlag_FieldInvisible;
                    }

                    // A field without a style value joins the inline text. A field with one is
                    // handled further down as its own cell so its attributes can be applied.
                    if (!fieldElem.AttributeList.HasStyleValue)
                    {
                        var text = args.FormatFieldValue(fieldElem);
                        // checkFieldEmpty is true only for children of CheckVisible placeholders.
                        // There an empty value hides the field instead of printing only its prefix
                        // or suffix.
                        if (checkFieldEmpty && string.IsNullOrEmpty(text))
                        {
                            return FFlag_FieldInvisible;
                        }
                        this.CheckTextPrefix(fieldElem.AttributeList, ref text);
                        if (!string.IsNullOrEmpty(text))
                        {
                            if (sb == null)
                                sb = new StringBuilder();
                            sb.Append(text);
                        }

                        appended = true;
                    }
                    // fieldFlag becomes Visible only after the field passed the visibility and
                    // emptiness checks.
                    fieldFlag = FFlag_FieldVisible;
                }

                if (!appended)
                {
                    // Pending inline text is flushed first so it prints ahead of this element's
                    // own cells.
                    if (sb != null && sb.Length > 0)
                    {
                        var cell = CreateTextCell(sb.ToString());
                        parent.Add(cell);
                        sb.Length = 0;
                    }

                    List<TemplateRow> sribings = null;

                    if (elem is FieldElement)
                    {
                        FieldElement fieldElem = (FieldElement)elem;
                        var text = args.FormatFieldValue(fieldElem);
                        this.CheckTextPrefix(fieldElem.AttributeList, ref text);
                        if (!string.IsNullOrEmpty(text))
                        {
                            var cell = CreateTextCell(text);
                            this.AssignAttributes(fieldElem.AttributeList, cell);
                            parent.Add(cell);
                        }
                        else if (checkFieldEmpty)
                        {
                            return FFlag_FieldInvisible;
                        }
                    }
                    else if (elem is FeedElement)
                    {
                        var feedElem = (FeedElement)elem;
                        var cell = new FeedCell();
                        cell.RowNumber = feedElem.RowCount;
                        parent.Add(cell);
                    }
                    else if (elem is LineElement)
                    {
                        var lineElem = (LineElement)elem;
                        var cell = new LineCell();
                        // A CharCount of -1 takes the printer's LineCharCount for a full-width
                        // separator. Without a printer info provider, CharNumber keeps the cell's
                        // default.
                        if (lineElem.CharCount == -1)
                        {
                            IPrinterInfoProvider destProvider = provider as IPrinterInfoProvider;
                            if (destProvider != null)
                                cell.CharNumber = destProvider.LineCharCount;
                        }
                        else
                            cell.CharNumber = lineElem.CharCount;
                        cell.SpliterChars = lineElem.SpliterChars;
                        parent.Add(cell);
                    }
                    else if (elem is PlaceholderElement)
                    {
                        var phElem = (PlaceholderElement)elem;
                        var phType = phElem.Type;

                        // Children are built into a separate list so the whole group can be
                        // dropped, given its prefix and suffix, and styled before it joins parent.
                        var newList = new List<ITemplateCell>();
                        FontSizeMode? phFontSizeMode = null;
                        // Block checks the placeholder's own visibility once. CheckVisible instead
                        // parses children with empty-field checking, so the group disappears only
                        // when it has fields and none yields a value. For example, field A empty
                        // and field B "x" merge to Visible, and the group prints.
                        if (phType == PlaceholderType.Block)
                        {
                            if (!this.CheckElementVisible(args, phElem))
                            {
                                return FFlag_FieldInvisible;
                            }

                            foreach (var child in phElem.Children)
                            {
                                CombineFieldFlag(ref fieldFlag, ParseElement(provider, args, newList, child, false, ref sb, ref sribings));
                            }
                        }
                        else if (phType == PlaceholderType.CheckVisible)
                        {
                            foreach (var child in phElem.Children)
                            {
                                CombineFieldFlag(ref fieldFlag, ParseElement(provider, args, newList, child, true, ref sb, ref sribings));
                            }
                        }
                        else
                        {
                            // DoubleHeight and DoubleSize force one font size on every text cell
                            // of the group, overriding what AssignAttributes set. Other types keep
                            // the attribute's size.
                            if (phType == PlaceholderType.DoubleHeight)
                            {
                                phFontSizeMode = FontSizeMode.DoubleTall;
                            }
                            else if (phType == PlaceholderType.DoubleSize)
                            {
                                phFontSizeMode = FontSizeMode.DoubleTallWide;
                            }

                            foreach (var child in phElem.Children)
                            {
                                CombineFieldFlag(ref fieldFlag, ParseElement(provider, args, newList, child, false, ref sb, ref sribings));
                            }
                        }

                        // A group without fields (NoField) is still printed; only Invisible drops
                        // it.
                        if (fieldFlag != FFlag_FieldInvisible)
                        {
                            if (sb != null && sb.Length > 0)
                            {
                                var cell = CreateTextCell(sb.ToString());
                                newList.Add(cell);
                                sb.Length = 0;
                            }

                            // Prefix and suffix become separate cells at the group's ends and are
                            // styled along with the rest.
                            if (!string.IsNullOrEmpty(phElem.AttributeList.Prefix))
                                newList.Insert(0, CreateTextCell(phElem.AttributeList.Prefix));
                            if (!string.IsNullOrEmpty(phElem.AttributeList.Suffix))
                                newList.Add(CreateTextCell(phElem.AttributeList.Suffix));

                            foreach (var child in newList)
                            {
                                var textElem = child as TextCell;

                                if (textElem != null)
                                    this.AssignAttributes(phElem.AttributeList, textElem);
                                if (phFontSizeMode != null && textElem != null)
                                    textElem.FontSizeMode = phFontSizeMode.Value;
                            }

                            parent.AddRange(newList);
                        }
                    }
                    else if (elem is ImageElement)
                    {
                        var imgElem = (ImageElement)elem;
                        if (!this.CheckElementVisible(args, imgElem))
                        {
                            return FFlag_FieldInvisible;
                        }

                        // Image content is the literal text and field values of the children
                        // joined together. Other child kinds are ignored, and an empty result
                        // produces no cell.
                        StringBuilder sbText = new StringBuilder();
                        foreach (var child in imgElem.Children)
                        {
                            var textElem = child as TextElement;
                            if (textElem != null)
                                sbText.Append(textElem.Value);
                            else
                            {
                                var fieldElem = child as FieldElement;
                                if (fieldElem != null)
                                {
                                    var text = args.FormatFieldValue(fieldElem);
                                    sbText.Append(text);
                                }
                            }
                        }
                        if (sbText.Length > 0)
                        {
                            var align = ConvertAlign(imgElem.AttributeList.Align);
                            var isMultiColor = imgElem.AttributeList.IsMultiColor;
                            var size = imgElem.AttributeList.Size;
                            
                            string content = sbText.ToString();
                            ITemplateCell imageCell = null;
                            var destProvider = provider as IPrinterInfoProvider;
                            switch (imgElem.Type)
                            {
                                case ImageType.Img://打印图片
                                    if (destProvider != null)
                                    {
                                        // The provider may map the content to an image path; a
                                        // null result keeps the original content.
                                        var path = destProvider.GetPrinterImagePath(content);
                                        if (path != null)
                                            content = path;
                                    }

                                    if (content != null)
                                    {
                                        imageCell = new ImageCell(content) { Align = align, IsMultiColor = isMultiColor  };
                                        // Attribute width and height replace the cell's defaults
                                        // only when positive. Padding is then a tenth of the
                                        // resulting width, for example 5 for width 50.
                                        if (imgElem.AttributeList.Size.Width > 0)
                                            (imageCell as ImageCell).Width = imgElem.AttributeList.Size.Width;
                                        if (imgElem.AttributeList.Size.Height > 0)
                                            (imageCell as ImageCell).Height = imgElem.AttributeList.Size.Height;
                                        (imageCell as ImageCell).Padding = (imageCell as ImageCell).Width / 10d;
                                        (imageCell as ImageCell).IsFullWidth = imgElem.AttributeList.IsFullWidth;
                                    }
                                    break;
                                case ImageType.Qrc://打印二维码
                                    if (destProvider != null)
                                    {
                                        // The provider may rewrite the QR content in place before
                                        // the cell is built.
                                        destProvider.CheckQrcContent(ref content);
                                    }

                                    // An empty size uses the dimensions chosen by the
                                    // single-argument constructor.
                                    if (size.IsEmpty)
                                    {
                                        imageCell = new QRCodeCell(content);
                                    }
                                    else
                                        imageCell = new QRCodeCell(content, size.Width, size.Height);
                                    (imageCell as QRCodeCell).Align = align;
                                    (imageCell as QRCodeCell).Padding = (imageCell as QRCodeCell).Width / 10d;
                                    (imageCell as QRCodeCell).IsMultiColor = isMultiColor;
                                    (imageCell as QRCodeCell).ScalePercent = imgElem.AttributeList.ScalePercent;
                                    break;
                                case ImageType.Barcode://打印条码
                                    // Characters outside ASCII are removed before Code128
                                    // encoding, and an empty size falls back to 180 by 60.
                                    CheckAsciiString(ref content);
                                    if (size.IsEmpty)
                                        imageCell = new BarcodeCell(BarcodeType.Code128, content, 180D, 60D);
                                    else
                                        imageCell = new BarcodeCell(BarcodeType.Code128, content, size.Width, size.Height);
                                    (imageCell as BarcodeCell).Align = align;
                                    (imageCell as BarcodeCell).IsMultiColor = isMultiColor;
                                    (imageCell as BarcodeCell).ScalePercent = imgElem.AttributeList.ScalePercent;
                                    break;
                            }
                            if (imageCell != null)
                            {
                                if (destProvider != null)
                                {
                                    ImageCell imgCell = imageCell as ImageCell;
                                    if (imgCell != null)
                                    {
                                        // This applies to image cells with a printer info
                                        // provider. PointInRow is LineCharCount times 12 when a
                                        // scale percent is set, for example 576 for 48 characters,
                                        // and the fixed 384 otherwise.
                                        if (imgCell.ScalePercent.HasValue)
                                            imgCell.PointInRow = destProvider.LineCharCount * 12;
                                        else
                                            imgCell.PointInRow = 384;
                                        imgCell.PrinterSize = destProvider.PrinterSize;
                                    }
                                }

                                parent.Add(imageCell);
                            }
                        }
                    }
                    else if (elem is TableCellElement)
                    {
                        var cellElem = (TableCellElement)elem;
                        List<ITemplateCell> cellCells = new List<ITemplateCell>();
                        foreach (var child in cellElem.Children)
                        {
                            var ret = ParseElement(provider, args, cellCells, child, false, ref sb, ref sribings);
                            CombineFieldFlag(ref fieldFlag, ret);
                        }

                        if (fieldFlag != FFlag_FieldInvisible)
                        {
                            if (sb != null && sb.Length > 0)
                            {
                                var cell = CreateTextCell(sb.ToString());
                                cellCells.Add(cell);
                                sb.Length = 0;
                            }

                            // A cell with positive width is split into lines of that width. With
                            // width 0 or less its content is not added to the row at all.
                            if (cellElem.Width > 0)
                            {
                                var cellsGroup = SplitTextCells(cellCells, cellElem.Width);
                                int groupCount = cellsGroup.Count;
                                int currentRow = additionRows == null ? 1 : additionRows.Count + 1;
                                int addNum = (groupCount <= currentRow ? groupCount : currentRow);
                                for (int i = 0; i < addNum; i++)
                                {
                                    var cells = cellsGroup[i];
                                    if (i == 0)
                                        parent.AddRange(cells);
                                    else
                                        additionRows[i - 1].Cells.AddRange(cells);
                                }

                                // Extra lines start new rows, each prefixed by spaces equal to the
                                // widths of all preceding columns, so the text lands under its own
                                // column. With widths 8 and 6 before this cell, each new row
                                // starts with 14 spaces.
                                if (groupCount > currentRow)
                                {
                                    if (additionRows == null)
                                        additionRows = new List<TemplateRow>();
                                    StringBuilder sb2 = new StringBuilder();
                                    for (int i = 0; i < cellElem.Index; i++)
                                    {
                                        int w = cellElem.Table.ColumnWidths[i];
                                        for (int j = 0; j < w; j++)
                                            sb2.Append(' ');
                                    }
                                    var cellContent = sb2.ToString();
                                    for (int i = currentRow; i < groupCount; i++)
                                    {
                                        TemplateRow subRow = new TemplateRow();
                                        subRow.Cells.Add(CreateTextCell(cellContent));
                                        subRow.Cells.AddRange(cellsGroup[i]);
                                        additionRows.Add(subRow);
                                    }
                                }
                                else if (groupCount < currentRow)
                                {
                                    StringBuilder sb2 = new StringBuilder();
                                    int w = cellElem.Width;
                                    for (int j = 0; j < w; j++)
                                        sb2.Append(' ');
                                    var cellContent = sb2.ToString();
                                    for (int i = groupCount; i < currentRow; i++)
                                    {
                                        additionRows[i - 1].Cells.Add(CreateTextCell(cellContent));
                                    }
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
        /// Removes every character with code 128 or above. The builder is created only at the first
        /// such character and seeded with the text before it, so an all-ASCII string is returned
        /// unchanged. For example, "abéc" becomes "abc".
        /// </summary>
        private void CheckAsciiString(ref string content)
        {
            if (!string.IsNullOrEmpty(content))
            {
                StringBuilder sb = null;
                int len = content.Length;
                for (int i = 0; i < len; i++)
                {
                    char ch = content[i];
                    if (ch >= 128)
                    {
                        if (sb == null)
                        {
                            sb = new StringBuilder(len - 1);
                            if (i > 0)
                                sb.Append(content, 0, i);
                        }
                    }
                    else
                    {
                        if (sb != null)
                            sb.Append(ch);
                    }
                }
                if (sb != null)
                    content = sb.ToString();
            }
        }

        /// <summary>
        /// Walks template nodes in order and appends rows. A row element yields its row plus
        /// overflow rows, an item list repeats its children for each item, a table refits its
        /// column widths and recurses, and a visible block recurses. Other node kinds add nothing.
        /// </summary>
        private void ParseRows(ITextTemplatePrintDataProvider provider, TemplateBuildArgs args, List<TemplateRow> rows, IEnumerable<ElementBase> children)
        {
            var destProvider = provider as IPrinterInfoProvider;
            // -1 means no known line width: rows are then never wrapped and table widths are not
            // refitted.
            int lineCharCount = -1;
            if (destProvider != null)
                lineCharCount = destProvider.LineCharCount;

            foreach (var node in children)
            {
                args.PushCurrentElement(node);

                try
                {
                    var rowElem = node as RowElement;

                    if (rowElem != null)
                    {
                        var newRow = new TemplateRow();
                        StringBuilder sb = null;
                        // sb and additionRows are created per row, so inline text and overflow
                        // lines never spill into another row.
                        List<TemplateRow> additionRows = null;
                        int fieldFlag = FFlag_NoField;
                        foreach (var child in rowElem.Children)
                        {
                            CombineFieldFlag(ref fieldFlag, ParseElement(provider, args, newRow.Cells, child, false, ref sb, ref additionRows));
                        }

                        // A row whose fields all came back hidden or empty is dropped entirely; a
                        // row without fields is kept.
                        if (fieldFlag != FFlag_FieldInvisible)
                        {
                            if (sb != null && sb.Length > 0)
                            {
                                var newCell = CreateTextCell(sb.ToString());
                                newRow.Cells.Add(newCell);
                                sb.Length = 0;
                            }

                            if (lineCharCount > 0)
                            {
                                if (newRow.Cells.Count > 0)
                                {
                                    // Wrapping runs only when the row's text exceeds the line
                                    // width. The first line replaces the row's cells, and the rest
                                    // are appended after any overflow rows already produced by
                                    // table cells.
                                    if (CheckTextCellWrap(newRow.Cells, lineCharCount))
                                    {
                                        var cellsGroup = SplitTextCells(newRow.Cells, lineCharCount);
                                        if (cellsGroup != null)
                                        {
                                            if (cellsGroup.Count > 1)
                                            {
                                                newRow.Cells.Clear();
                                                newRow.Cells.AddRange(cellsGroup[0]);
                                                if (additionRows == null)
                                                    additionRows = new List<TemplateRow>();

                                                for (int i = 1; i < cellsGroup.Count; i++)
                                                {
                                                    var cells = cellsGroup[i];
                                                    var subRow = new TemplateRow();
                                                    subRow.Cells.AddRange(cells);
                                                    additionRows.Add(subRow);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The main row always precedes its additional rows.
                            rows.Add(newRow);
                            if (additionRows != null && additionRows.Count > 0)
                                rows.AddRange(additionRows);
                        }
                    }
                    else
                    {
                        var listElem = node as ItemListElement;

                        if (listElem != null)
                        {
                            // A list value that is null or not enumerable skips the whole list
                            // element.
                            var list = TemplateFieldManager.GetListValue(args, listElem.Name) as System.Collections.IEnumerable;
                            if (list != null)
                            {
                                // The enclosing collection, index and previous instance are saved
                                // here and restored after the loop, so a nested list hands its
                                // outer context back.
                                var backup1 = args.CurrentCollection;
                                args.CurrentCollection = list;

                                var backup2 = args.CurrentCollectionIndex;
                                // Starting at -1 lets the increment at the top of each pass make
                                // the first item index 0.
                                args.CurrentCollectionIndex = -1;

                                var backup3 = args.PreviousInstance;
                                args.PreviousInstance = null;

                                var filter = TemplateFieldManager.GetListFilter(args, listElem.Name);

                                args.PushRoute(null);

                                foreach (var instance in list)
                                {
                                    args.CurrentCollectionIndex++;

                                    // For the first item, PreviousInstance becomes whatever
                                    // instance was current before the list; for later items it is
                                    // the preceding item.
                                    args.PreviousInstance = args.CurrentInstance;
                                    object newInstance = instance;
                                    args.CurrentInstance = newInstance;

                                    IEnumerable<ElementBase> children = null;
                                    // A selector matched on an ISelectorSource item picks the
                                    // child elements. Otherwise the list filter may pick them, and
                                    // may replace the item or set it to null. The list's own
                                    // children are the fallback.
                                    var source = newInstance as ISelectorSource;
                                    if (source != null)
                                    {
                                        var selector = listElem.MatchSelector(source);
                                        if (selector != null)
                                            children = selector.Children;
                                    }

                                    if (children == null)
                                    {
                                        if (filter != null)
                                            children = filter.FilterElements(args, listElem, ref newInstance);
                                        if (children == null)
                                            children = listElem.Children;
                                    }
                                    // An item the filter set to null produces no rows.
                                    if (newInstance != null)
                                    {
                                        args.CurrentInstance = newInstance;
                                        ParseRows(provider, args, rows, children);
                                    }
                                }
                                args.PopRoute();

                                args.PreviousInstance = backup3;
                                args.CurrentCollectionIndex = backup2;
                                args.CurrentCollection = backup1;
                            }
                        }
                        else
                        {
                            var tableElem = node as TableElement;

                            if (tableElem != null)
                            {
                                // Column widths are fitted to the line width before the table's
                                // rows are parsed, because table cells split and pad by these
                                // widths.
                                if (lineCharCount > 0)
                                    tableElem.RecalcColumnWidths(lineCharCount);
                                ParseRows(provider, args, rows, tableElem.Children);
                            }
                            else
                            {
                                var blockElem = node as BlockElement;

                                if (blockElem != null)
                                {
                                    // An invisible block hides its whole subtree.
                                    if (this.CheckElementVisible(args, blockElem))
                                        ParseRows(provider, args, rows, blockElem.Children);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    args.PopCurrentElement(node);
                }
            }
        }

        /// <summary>
        /// Runs the provider's BeforeParseRows and AfterParseRow hooks around the tree walk, both
        /// on the same row list. It then appends the reprint banner when isRetry is set, and
        /// finally LastEmptyLine blank rows. Because the banner is added after AfterParseRow, that
        /// hook never sees it, and the blank rows come last.
        /// </summary>
        public IEnumerable<TemplateRow> ConvertToRows(IPrintAdapter printAdapter, ITextTemplatePrintDataProvider provider, object instance, TemplateTagParser parser, bool isRetry = false)
        {
            var buildArguments = new TemplateBuildArgs(parser, printAdapter, instance, null);
            List<TemplateRow> rows = new List<TemplateRow>();

            var destProvider = provider as IPrinterInfoProvider;
            if (destProvider != null)
                destProvider.BeforeParseRows(buildArguments, instance, rows);

            this.ParseRows(provider, buildArguments, rows, parser.Root.Children);

            if (destProvider != null)
                destProvider.AfterParseRow(buildArguments, instance, rows);

            if (isRetry)
            {
                TemplateRow ro = new TemplateRow();
                ro.Cells.Add(new TextCell("【重打印!】") { Align = CellAlign.Center, FontSizeMode = FontSizeMode.DoubleTallWide });
                rows.Add(ro);
            }

            var emptyLine = 0;
            if (destProvider != null)
                emptyLine = destProvider.LastEmptyLine;
            // A LastEmptyLine of 0 or less adds nothing; 3 adds three empty rows, which
            // TransferTemplate would print as three empty lines.
            for (int i = 0; i < emptyLine; i++)
                rows.Add(new TemplateRow());

            return rows;

        }
    }
}
