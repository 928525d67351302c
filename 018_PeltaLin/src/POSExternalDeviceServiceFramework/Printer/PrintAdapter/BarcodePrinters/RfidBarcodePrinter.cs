/*
 * An RFID label printer adapter. Construction configures the SDK on RFIDPrintProtocols.Current and
 * records which SDK type was used. Printing sends a single document at the origin, or a document
 * list laid out as a grid. The first document's margins and column count set the start and the row
 * length, each document advances x by its width plus column spacing, and after every columnNum
 * documents a new row starts lower by the page height plus row spacing.
 */
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters
{
    /// <summary>
    /// RFID条码打印机适配器
    /// </summary>
    public class RfidBarcodePrinter : RfidPrinter
    {
        /// <summary>
        /// 初始化RFID条码打印适配器
        /// </summary>
        /// <param name="sdkType">RFID打印SDK类型</param>
        /// <param name="rfidVersion">RFID设备版本号</param>
        public RfidBarcodePrinter(RFIDPrintSDKType sdkType, int rfidVersion)
            : base(PrintAdapterType.RFIDPrinter)
        {
            // The SDK is configured when the adapter is constructed, before any print call, on the
            // object returned by RFIDPrintProtocols.Current.
            RFIDPrintProtocols.Current.SetInitSDK(sdkType, rfidVersion);
            // Records the SDK type requested for this adapter; it is not reapplied later.
            SdkType = sdkType;
        }

        /// <summary>
        /// RFID打印SDK类型 (the one this adapter was built with)
        /// </summary>
        public RFIDPrintSDKType SdkType { get; private set; }

        /// <summary>
        /// 执行打印
        /// </summary>
        /// <param name="printTask">打印任务</param>
        protected override void StartPrint(PrintTask printTask)
        {
            // A single document takes precedence over the list and is sent at offset 0,0.
            if (printTask.PrintDocument != null)
            {
                PeltalinPrintDocument doc = printTask.PrintDocument;
                PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.RFIDCommand.PrintConent(doc, 0, 0);
            }
            else if (printTask.PrintDocuments != null)
            {
                if (printTask.PrintDocuments.Count() > 0)
                {
                    var documents = printTask.PrintDocuments;
                    var firstPageDoc = documents.FirstOrDefault();

                    // A column count of 0 becomes 1, so each document gets its own row.
                    int columnNum = firstPageDoc.MarginWithGraphicsUnit.columnNum;
                    if (columnNum == 0)
                    {
                        columnNum = 1;
                    }
                    float startX = firstPageDoc.MarginWithGraphicsUnit.marginLeft;
                    float startY = firstPageDoc.MarginWithGraphicsUnit.marginTop;
                    // index counts the slots left in the current row.
                    int index = columnNum;
                    foreach (var doc in documents)
                    {
                        if (index == 0)
                        {
                            index = columnNum;
                            // The row advance uses the height and rowSpace of the document
                            // starting the new row. With 3 columns, the fourth document returns to
                            // marginLeft one page height plus rowSpace lower.
                            startY += (float)doc.PageHeight;
                            startY += doc.MarginWithGraphicsUnit?.rowSpace ?? 0;
                            startX = firstPageDoc.MarginWithGraphicsUnit.marginLeft;
                        }
                        PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.RFIDCommand.PrintConent(doc, startX, startY);
                        startX += (float)doc.PageWidth;
                        startX += doc.MarginWithGraphicsUnit?.columnSpace ?? 0;
                        index--;
                    }
                }
            }
        }
    }
}
