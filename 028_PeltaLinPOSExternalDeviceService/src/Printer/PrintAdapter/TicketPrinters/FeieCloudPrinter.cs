/*
 * Sends a print document to a Feie cloud printer identified by its serial number. OnPrint first
 * renders the document's rows and cells into Feie's inline tag markup with ConvertCommand.
 * SplitContent then cuts that markup into chunks of about 4000 weighted characters, preferring to
 * cut just after a <BR> tag. Each chunk is posted in order through FeieApiUtils, and the first
 * failed chunk ends the job.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System.Collections.Generic;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    /// <summary>
    /// 飞鹅云打印
    /// </summary>
    public class FeieCloudPrinter : CloudPrinter
    {
        /// <summary>
        /// Device serial number; it is part of the adapter id and is passed on every API call.
        /// </summary>
        private string sn = "";
        
        public FeieCloudPrinter(string sn)
        {
            this.sn = sn;
        }

        public string SN
        {
            get { return sn; }
        }

        /// <summary>
        /// The id is unique per device, for example serial "ABC" gives "Feie_ABC".
        /// </summary>
        public override string GetPrintAdapterId()
        {
            return "Feie_" + sn;
        }

        
        /// <summary>
        /// Walks every row and every cell in document order. Text, barcode and QR cells become
        /// tagged text, other cell types are ignored, and every row ends with &lt;BR&gt;, so an
        /// empty row yields just "&lt;BR&gt;".
        /// </summary>
        private string ConvertCommand(PeltalinPrintDocument doc)
        {
            StringBuilder str = new StringBuilder();
            foreach (var row in doc.Rows)
            {
                foreach (var cell in row.Cells)
                {
                    if (cell is TextCell)
                    {
                        TextCell textCell = (TextCell)cell;
                        // Closing tags are prepended as each style opens, so they close in reverse
                        // order. Bold plus DoubleTallWide gives "<BOLD><B>text</B></BOLD>".
                        string endTag = string.Empty;
                        if (textCell.IsBlod)
                        {
                            str.Append("<BOLD>");
                            endTag = "</BOLD>" + endTag;
                        }
                        // Only DoubleTall and DoubleTallWide map to tags here; any other size mode
                        // prints the text unsized.
                        switch (textCell.FontSizeMode)
                        {
                            case FontSizeMode.DoubleTall:
                                str.Append("<L>");
                                endTag = "</L>" + endTag;
                                break;
                            case FontSizeMode.DoubleTallWide:
                                str.Append("<B>");
                                endTag = "</B>" + endTag;
                                break;
                        }
                        str.Append(textCell.Text);
                        if (endTag.Length > 0)
                            str.Append(endTag);
                    }
                    else if (cell is BarcodeCell)
                    {
                        BarcodeCell barcodeCell = (BarcodeCell)cell;

                        string x = barcodeCell.Content;

                        // The C check runs first, so all-digit content of up to 22 characters
                        // becomes code C. Up to 14 uppercase letters or digits becomes code A.
                        // Anything else is appended raw with no barcode tag: "123" is C, "AB12" is
                        // A, and "ab12" is neither.
                        if (IsBarcodeC(x))
                            x = string.Format("<BC128_C>{0}</BC128_C>", x);
                        else if (IsBarcodeA(x))
                            x = string.Format("<BC128_A>{0}</BC128_A>", x);

                        // The alignment tag wraps the barcode tag, and left alignment adds no
                        // wrapper.
                        if (barcodeCell.Align == CellAlign.Center)
                            x = string.Format("<C>{0}</C>", x);
                        else if (barcodeCell.Align == CellAlign.Right)
                            x = string.Format("<RIGHT>{0}</RIGHT>", x);

                        str.Append(x);
                    }
                    else if (cell is QRCodeCell)
                    {
                        QRCodeCell qrCodeCell = (QRCodeCell)cell;
                        // QR content is always tagged, unlike barcodes, and is then wrapped for
                        // center or right alignment the same way.
                        string x = string.Format("<QR>{0}</QR>", qrCodeCell.Content);
                        if (qrCodeCell.Align == CellAlign.Center)
                            x = string.Format("<C>{0}</C>", x);
                        else if (qrCodeCell.Align == CellAlign.Right)
                            x = string.Format("<RIGHT>{0}</RIGHT>", x);

                        str.Append(x);
                    }
                }
                str.Append("<BR>");
            }
            return str.ToString();
        }
        /// <summary>
        /// 检测字符串是否符合Code128 C型码的规定（只有数字，长度不超过22）
        /// </summary>
        private static bool IsBarcodeC(string content)
        {
            // An empty string passes, because the loop never runs and the method returns true.
            if (content.Length <= 22)
            {
                for (int i = 0; i < content.Length; i++)
                {
                    var c = content[i];
                    if (c < '0' || c > '9')
                        return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 检测字符串是否符合Code128 A型码的规定（只有大写字母和数字，长度不超过14）
        /// </summary>
        private static bool IsBarcodeA(string content)
        {
            // Accepts only the ASCII ranges A-Z and 0-9, so lowercase letters or symbols fail; an
            // empty string passes.
            if (content.Length <= 14)
            {
                for (int i = 0; i < content.Length; i++)
                {
                    var c = content[i];
                    if (c < 'A' || c > 'Z')
                    {
                        if (c < '0' || c > '9')
                            return false;
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 分割打印内容
        /// </summary>
        private void SplitContent(string content, List<string> list)
        {
            // Splits the content into chunks whose weighted length stays near 4000, counting 3 for
            // any character above code 128 and 1 otherwise. lastIndex is where the current chunk
            // starts, and splitIndex/splitCharCount record the end of the last <BR> seen and the
            // weighted length up to it. flag is a small state machine: '<' gives 1, then B/b gives
            // 2, then R/r gives 3, then '>' records a split point, and any other character resets
            // it to 0.
            int lastIndex = 0;
            int splitIndex = -1;
            int splitCharCount = -1;
            int realLength = 0;
            int len = content.Length;
            int flag = 0;
            for (int i = 0; i < len; i++)
            {
                char c = content[i];
                if (c > 128)
                        realLength += 3;
                else
                    realLength += 1;
                switch (c)
                {
                    case '<':
                        flag = 1;
                        break;
                    case 'B':
                    case 'b':
                        if (flag == 1)
                            flag = 2;
                        else
                            flag = 0;
                        break;
                    case 'R':
                    case 'r':
                        if (flag == 2)
                            flag = 3;
                        else
                            flag = 0;
                        break;
                    case '>':
                        if (flag == 3)
                        {
                            splitIndex = i + 1;
                            splitCharCount = realLength;
                            flag = 0;
                        }
                        else
                            flag = 0;
                        break;
                    default:
                        flag = 0;
                        break;
                }

                // No cut is made until the weighted length reaches 4000.
                if (realLength < 4000)
                    continue;
                // If no <BR> was seen since the chunk start (splitIndex is -1 or behind
                // lastIndex), the chunk is cut hard right after the current character and the
                // count restarts at zero.
                if (splitIndex <= lastIndex)
                {
                    list.Add(content.Substring(lastIndex, i + 1 - lastIndex));
                    lastIndex = i + 1;
                    realLength = 0;
                }
                else
                {
                    // Otherwise the chunk is cut just after the last <BR>, and the weight already
                    // counted past it carries over. Example: a <BR> ending at weight 3990 and the
                    // limit hit at 4000 leaves realLength at 10 for the next chunk.
                    list.Add(content.Substring(lastIndex, splitIndex - lastIndex));
                    lastIndex = splitIndex;
                    realLength -= splitCharCount;
                }
                // Resetting the split point means a <BR> already scanned in the carried-over part
                // cannot be reused for the next cut.
                splitIndex = -1;
                splitCharCount = -1;
                flag = 0;
            }

            // Adds the remainder. Empty content produces an empty list.
            if (lastIndex < len)
                list.Add(content.Substring(lastIndex, len - lastIndex));
        }

        /// <summary>
        /// Chunks are sent in order, and the first failure returns that result's message; chunks
        /// sent before it are not recalled. An empty list sends nothing and reports success.
        /// </summary>
        protected override bool OnPrint(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            string content = ConvertCommand(printTask.PrintDocument);
            var list = new List<string>();
            SplitContent(content, list);
            foreach (var str in list)
            {
                var result = FeieApiUtils.Print(sn, str);
                if (!result.IsSuccess)
                {
                    msg = result.msg;
                    return false;
                }
            }

            msg = string.Empty;
            return true;
        }
    }
}
