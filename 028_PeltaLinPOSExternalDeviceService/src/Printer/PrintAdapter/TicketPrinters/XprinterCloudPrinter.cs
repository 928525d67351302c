/*
 * Sends a print document to an Xpyun cloud printer identified by serial number. ConvertCommand
 * renders rows into Xpyun tag markup, and OnPrint submits it through XprinterApiUtils.Print. On an
 * "ok" reply, OnPrint polls QueryOrderState with the returned order id until the order reports
 * true or about 30 seconds pass. Only a confirmed order counts as success; offline and other
 * replies return failure messages, and HTTP errors propagate as exceptions.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System.Text;
using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    /// <summary>
    /// 芯烨云打印
    /// </summary>
    public class XprinterCloudPrinter : CloudPrinter
    {
        private string sn;

        public XprinterCloudPrinter(string sn)
        {
            this.sn = sn;
        }

        /// <summary>
        /// Besides applying styles per cell, it tracks per row whether every text cell shares one
        /// alignment. The align value is 0 for none yet, 1 for center, 2 for right, and -1 for
        /// mixed. A left or default text cell, a barcode or a QR code forces -1.
        /// </summary>
        private string ConvertCommand(PeltalinPrintDocument doc)
        {
            StringBuilder str = new StringBuilder();
            int align = 0;
            int align_start = -1;
            foreach (var row in doc.Rows)
            {
                align = 0;
                // Records where the row's output starts so an alignment wrapper can be inserted in
                // front of it afterwards.
                align_start = str.Length;
                foreach (var cell in row.Cells)
                {
                    if (cell is TextCell)
                    {
                        TextCell textCell = (TextCell)cell;
                        string endTag = string.Empty;
                        if (textCell.IsBlod)
                        {
                            str.Append("<BOLD>");
                            // Closing tags are prepended, so nested styles close in reverse order
                            // of opening.
                            endTag = "</BOLD>" + endTag;
                        }
                        switch (textCell.FontSizeMode)
                        {
                            case FontSizeMode.DoubleTall:
                                str.Append("<HB>");
                                endTag = "</HB>" + endTag;
                                break;
                            case FontSizeMode.DoubleTallWide:
                                str.Append("<B>");
                                endTag = "</B>" + endTag;
                                break;
                            case FontSizeMode.SuperLarge:
                                str.Append("<B2>");
                                endTag = "</B2>" + endTag;
                                break;
                        }
                        // Example: two Center text cells keep align at 1, so the row is wrapped in
                        // <C>...</C>. Center followed by Right sets -1, and the row gets no
                        // wrapper.
                        switch (textCell.Align)
                        {
                            case CellAlign.Center:
                                if (align == 0)
                                    align = 1;
                                else if (align != 1)
                                    align = -1;
                                break;
                            case CellAlign.Right:
                                if (align == 0)
                                    align = 2;
                                else if (align != 2)
                                    align = -1;
                                break;
                            default:
                                align = -1;
                                break;
                        }
                        str.Append(textCell.Text);
                        if (endTag.Length > 0)
                            str.Append(endTag);
                    }
                    else if (cell is BarcodeCell)
                    {
                        BarcodeCell barcodeCell = (BarcodeCell)cell;

                        // Every barcode is CODE128 with fixed width, height and text-position
                        // parameters. It always gets its own alignment tag, including <L> for
                        // left.
                        string x = string.Format("<BARCODE t=CODE128 w=2 h=100 p=2>{0}</BARCODE>",barcodeCell.Content);

                        if (barcodeCell.Align == CellAlign.Center)
                            x = string.Format("<C>{0}</C>", x);
                        else if (barcodeCell.Align == CellAlign.Right)
                            x = string.Format("<R>{0}</R>", x);
                        else
                            x = string.Format("<L>{0}</L>", x);

                        str.Append(x);
                        align = -1;
                    }
                    else if (cell is QRCodeCell)
                    {
                        QRCodeCell qrCodeCell=(QRCodeCell)cell;
                        string x;
                        // Any alignment other than Left or Right, including the default, centers
                        // the QR code.
                        switch(qrCodeCell.Align)
                        {
                            case CellAlign.Left:
                                x = "left";
                                break;
                            case CellAlign.Right:
                                x = "right";
                                break;
                            default:
                                x = "center";
                                break;
                        }
                        // Content goes in argument 0 and the alignment word in argument 1.
                        x=string.Format( "<QRCODE s=6 e=L l={1}>{0}</QRCODE>",qrCodeCell.Content,x);
                        str.Append(x);
                        align = -1;
                    }
                }
                // <BR> is appended before the wrapper, so the closing </C> or </R> comes after the
                // line break.
                str.Append("<BR>");
                if (align == 1)
                {
                    str.Insert(align_start, "<C>");
                    str.Append("</C>");
                }
                else if (align == 2)
                {
                    str.Insert(align_start, "<R>");
                    str.Append("</R>");
                }
            }
            return str.ToString();
        }
        public string Sn
        {
            get { return sn; }
        }

        /// <summary>
        /// The id is unique per device, for example serial "S1" gives "XprinterCloud_S1".
        /// </summary>
        public override string GetPrintAdapterId()
        {
            return "XprinterCloud_" + sn;
        }

        protected override bool OnPrint(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            var content = ConvertCommand(printTask.PrintDocument);
            XpPrintRequest request = new XpPrintRequest();
            request.Sn = sn;
            request.Content = content;
            var result = XprinterApiUtils.Print(request);
            // RESPONSE_OK is a const with the same value for every type argument, so
            // XpResult<bool> is only used as a way to reach it.
            if (result.Msg == XpResult<bool>.RESPONSE_OK)
            {
                //芯烨云下单成功之后，要调用查询订单状态，确认已经离开打印机队列之后才能打印小票
                bool statusFlag = false;
                // Environment.TickCount is in milliseconds, so the loop keeps polling until 30000
                // ms have passed since submission.
                int startTicks = Environment.TickCount;
                int queryFailTimes = 0;
                // Waits 1000 ms after each of the first two failed queries and 3000 ms from the
                // third on. This gives queries at roughly 0, 1, 2, 5 and 8 seconds, plus request
                // time.
                int sleepTime = 1000;
                do
                {
                    var orderId = result.Data;
                    var queryRequest = new QueryOrderStateRequest();
                    queryRequest.OrderId = orderId;
                    var orderResult = XprinterApiUtils.QueryOrderState(queryRequest);
                    if (orderResult.Data)
                    {
                        statusFlag = true;
                        break;
                    }
                    else
                    {
                        // Incrementing to exactly 3 makes the switch happen once, and the longer
                        // wait then stays in effect.
                        if (++queryFailTimes == 3)
                            sleepTime = 3000;
                        System.Threading.Thread.Sleep(sleepTime);
                    }
                }
                while (Environment.TickCount - startTicks < 30000);
                if (statusFlag)
                {
                    msg = string.Empty;
                    return true;
                }
                else
                {
                    msg = "检查状态超时。";
                    return false;
                }
            }
            else if (result.Msg == "PRINTER_NOT_REGISTER")
            {
                msg = "打印机已离线。";
                return false;
            }
            // Any other server message is passed back unchanged as the failure reason.
            msg = result.Msg;
            return false;
        }
    }
}
