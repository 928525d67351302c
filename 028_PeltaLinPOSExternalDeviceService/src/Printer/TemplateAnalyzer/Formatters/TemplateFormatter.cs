/*
 * Parses a print template string into a flat list of typed elements and then groups those elements
 * into printable rows of cells. Format scans the template for tag blocks and sends the text
 * between them through TextFormat, which picks out enlarged-text spans. That text then passes
 * through ElementAttributeSpilt, which splits out marked blocks that may carry their own
 * alignment. Each step appends to node.Elements in source order. RowFormat reads that list after
 * Format: it gathers text cells into the current row until a line break and gives each image, QR
 * code, barcode and feed a row of its own.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters
{
    /// <summary>
    /// 模板格式化
    /// </summary>
    public class TemplateFormatter
    {
       public void Format(TemplateElement node)
        {
            // Matches #TAG{content} with balanced nested braces and up to two size or alignment
            // suffixes, in English or Chinese keywords. For "#QRC{abc}-align<center>", Tag is QRC
            // and content is abc.
            string imagepattern = @"#(?<Tag>(BARCODE|QRC|IMG|FEED))\{(?<content>((?<Open>\{)|(?<-Open>\})|[^{}]+)*(?(Open)(?!)))\}(-(对齐|align|大小|size)\<[^<>]+\>){0,2}";
            Regex regImg = new Regex(imagepattern, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            MatchCollection matchesImg = regImg.Matches(node.Template);
            // i marks the end of the last consumed match; text before each match and after the
            // last one goes to TextFormat, so the elements keep template order.
            int i = 0;
            foreach (Match match in matchesImg)
            {
                if (i < match.Index)
                {
                    string temp = node.Template.Substring(i, match.Index - i);
                    TextFormat(temp, node);
                }

                // The whole match, suffixes included, becomes the element's template, while
                // content holds only what is inside the braces.
                string imageTemplate = match.Value;

                string tag = match.Groups["Tag"].Value;

                string content = match.Groups["content"].Value;

                TagFormat(imageTemplate, tag, content, node);

                i = match.Index + match.Length;
            }
            if (i < node.Template.Length)
            {
                string temp = node.Template.Substring(i);
                TextFormat(temp, node);
            }
        }

        private void TagFormat(string imageTemplate, string tag, string content, TemplateElement node)
        {
            TemplateElementType elementType;
            // Tags compare case-insensitively; any tag other than BARCODE, QRC or FEED becomes
            // Image, which under the pattern above means IMG.
            if (tag.Equals("BARCODE", StringComparison.CurrentCultureIgnoreCase))
            {
                elementType = TemplateElementType.Barcode;
            }
            else if (tag.Equals("QRC", StringComparison.CurrentCultureIgnoreCase))
            {
                elementType = TemplateElementType.QRCode;
            }
            else
                if (tag.Equals("FEED", StringComparison.CurrentCultureIgnoreCase))
                {
                    elementType = TemplateElementType.Feed;
                }
                else
                {
                    elementType = TemplateElementType.Image;
                }
            var element = new TemplateElement { Template = imageTemplate, ElementType = elementType, Content = content };
            node.Elements.Add(element);
        }

        private void ElementAttributeSpilt(string textTemplate, TemplateElement node, TemplateElementType nodeType = TemplateElementType.Text, string attributes = "")
        {
            // Matches a block between @p#1# and #1#p@ that may span newlines, followed by an
            // optional alignment suffix.
            string pattern = @"((?'Open'@p#1#)(?<content1>[\s\S]*?)(?'-Open'#1#p@)(?(Open)(?!))((?<attrs>-(对齐|align)\<[^?>]+\>))?)";
            Regex reg = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            MatchCollection matches = reg.Matches(textTemplate);

            int i = 0;
            foreach (Match match in matches)
            {
                if (i < match.Index)
                {
                    string temp = textTemplate.Substring(i, match.Index - i);
                    var element = new TemplateElement { Template = temp + attributes, ElementType = nodeType, Content = temp };
                    node.Elements.Add(element);
                }

                if (match.Groups["content1"].Success)
                {
                    var element = new TemplateElement { Template = match.Value + (match.Groups["attrs"].Success ? "" : attributes), ElementType = nodeType, Content = match.Groups["content1"].Value };
                    node.Elements.Add(element);
                }
                i = match.Index + match.Length;
            }

            if (i < textTemplate.Length)
            {
                string temp = textTemplate.Substring(i);
                var element = new TemplateElement { Template = temp + attributes, ElementType = nodeType, Content = temp };
                node.Elements.Add(element);
            }
        }

        /// <summary>
        /// Splits text into normal runs and enlarged spans: [%…%] becomes double tall-wide and
        /// [[…]] becomes double tall. The alignment suffix after a span is passed down, so every
        /// piece inside the span inherits it. Spans cannot cross line breaks, because . excludes
        /// newline here. For "x[%Total%]-align&lt;center&gt;y", x and y go on as Text and Total as
        /// DoubleTallWideText carrying that suffix.
        /// </summary>
        private void TextFormat(string textTemplate, TemplateElement node)
        {
            string grossWordpattern = @"((?'Open'\[%)(?<content1>.*?)(?'-Open'%\])|(?'Open'\[\[)(?<content2>.*?)(?'-Open'\]\]))(?(Open)(?!))((?<attrs>-(对齐|align)\<[^?>]+\>))?";
            Regex reg = new Regex(grossWordpattern, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            MatchCollection matches = reg.Matches(textTemplate);

            int i = 0;
            foreach (Match match in matches)
            {
                if (i < match.Index)
                {
                    string temp = textTemplate.Substring(i, match.Index - i);
                    ElementAttributeSpilt(temp, node, TemplateElementType.Text, "");
                }

                if (match.Groups["content1"].Success)
                {
                    ElementAttributeSpilt(match.Groups["content1"].Value, node, TemplateElementType.DoubleTallWideText, match.Groups["attrs"].Value);
                    i = match.Index + match.Length;
                }
                else if (match.Groups["content2"].Success)
                {
                    ElementAttributeSpilt(match.Groups["content2"].Value, node, TemplateElementType.DoubleTallText, match.Groups["attrs"].Value);
                    i = match.Index + match.Length;
                }
            }
            if (i < textTemplate.Length)
            {
                string temp = textTemplate.Substring(i);
                ElementAttributeSpilt(temp, node, TemplateElementType.Text, "");
            }
        }

        /// <summary>
        /// 文本格式化（文本，二维码，等图片）
        /// </summary>
        public IEnumerable<TemplateRow> RowFormat(TemplateElement node, bool isRetry = false)
        {
            // cells holds text cells waiting to form the current row; it is flushed into rows at a
            // line break, at a non-text element, or at the end.
            List<TemplateRow> rows = new List<TemplateRow>();
            List<ITemplateCell> cells = new List<ITemplateCell>();
            foreach (TemplateElement node2 in node.Elements)
            {
                switch (node2.ElementType)
                {
                    case TemplateElementType.Image:
                    case TemplateElementType.QRCode:
                    case TemplateElementType.Barcode:
                        TemplateRow row, row1;
                        ImageCell cell;
                        // Pending text becomes its own row first, so the image row lands below it.
                        if (cells.Count > 0)
                        {
                            row1 = new TemplateRow();
                            row1.Cells.AddRange(cells);
                            rows.Add(row1);
                            cells = new List<ITemplateCell>();
                        }

                        double width;
                        double height;
                        // 300 by 300 and Center are passed as the fallback size and alignment.
                        node2.GetSize(300d, 300d, out width, out height);

                        var align = node2.GetAlign(CellAlign.Center);

                        row = new TemplateRow();
                        // The marker strings kept by ElementAttributeSpilt are stripped before the
                        // content is used as a file path or encoded data.
                        string imgTemplate = node2.Content.Replace("@p#1#", "").Replace("#1#p@", "");

                        if (node2.ElementType == TemplateElementType.Image)
                        {
                            cell = new ImageCell(imgTemplate, width, height)
                            {
                                Align = align,
                            };

                            row.Cells.Add(cell);
                            rows.Add(row);
                        }
                        else if (node2.ElementType == TemplateElementType.QRCode)
                        {
                            var qrcodeCell = new QRCodeCell(imgTemplate, width, height)
                            {
                                Align = align,
                            };

                            row.Cells.Add(qrcodeCell);
                            rows.Add(row);
                        }
                        else if (node2.ElementType == TemplateElementType.Barcode)
                        {
                            // Barcodes from templates are always encoded as CODE128.
                            var barcodeCell = new BarcodeCell(BarcodeType.CODE128, imgTemplate, width, height)
                            {
                                Align = align,
                            };
                            row.Cells.Add(barcodeCell);
                            rows.Add(row);
                        }
                        break;
                    // Like images, a feed flushes pending text first, so the feed row lands
                    // after the row of text that came earlier. A content that fails to parse
                    // gives 0 rows.
                    case TemplateElementType.Feed:
                        if (cells.Count > 0)
                        {
                            TemplateRow rowPending = new TemplateRow();
                            rowPending.Cells.AddRange(cells);
                            rows.Add(rowPending);
                            cells = new List<ITemplateCell>();
                        }
                        TemplateRow rowFeed = new TemplateRow();

                        int rowCout = 0;
                        int.TryParse(node2.Content, out rowCout);

                        var feedCell = new FeedCell { RowNumber = rowCout };
                        rowFeed.Cells.Add(feedCell);
                        rows.Add(rowFeed);
                        break;
                    default: // TemplateElementType.Text TemplateElementType.DoubleTallText TemplateElementType.DoubleTallWideText
                        node2.Content = node2.Content.Replace("@p#1#", "").Replace("#1#p@", "");
                        var textAlign = node2.GetAlign(CellAlign.Left);
                        FontSizeMode fontSizeMode = node2.GetFontSizeMode();
                        // Each \r or \n is a separate match, and text before a break closes the
                        // current row. For "a\r\nb", \r flushes a row holding a, \n finds nothing
                        // to add or flush, and b stays pending. Blank lines therefore produce no
                        // empty rows, and text after the last break shares a row with the next
                        // element's text cells.
                        string ln = "[\r\n]";
                        RegexOptions options = RegexOptions.Multiline;
                        Regex reg1 = new Regex(ln, options);
                        MatchCollection matches1 = reg1.Matches(node2.Content);
                        int x = 0;
                        foreach (Match m1 in matches1)
                        {
                            if (x < m1.Index)
                            {
                                string temp = node2.Content.Substring(x, m1.Index - x);
                                cells.Add(new TextCell(temp)
                                {
                                    Align = textAlign,
                                    FontSizeMode = fontSizeMode
                                });
                            }
                            if (cells.Count > 0)
                            {
                                TemplateRow rowtext = new TemplateRow();
                                rowtext.Cells.AddRange(cells);
                                rows.Add(rowtext);
                                cells = new List<ITemplateCell>();
                            }

                            x = m1.Index + m1.Length;
                        }

                        if (x < node2.Content.Length)
                        {
                            string element = node2.Content.Substring(x);
                            cells.Add(new TextCell(element)
                            {
                                Align = textAlign,
                                FontSizeMode = fontSizeMode
                            });
                        }
                        break;
                }
            }

            // A retry adds a centred double tall-wide notice to the pending cells, so it shares
            // the last row with any trailing text that was not ended by a line break.
            if (isRetry)
            {
                cells.Add(new TextCell("【重打印!】") { Align = CellAlign.Center, FontSizeMode = FontSizeMode.DoubleTallWide });
            }

            // Any cells still pending form the final row.
            if (cells.Count > 0)
            {
                TemplateRow lastRow = new TemplateRow();
                lastRow.Cells.AddRange(cells);
                rows.Add(lastRow);
                cells = new List<ITemplateCell>();
            }
            return rows;
        }
    }
}
