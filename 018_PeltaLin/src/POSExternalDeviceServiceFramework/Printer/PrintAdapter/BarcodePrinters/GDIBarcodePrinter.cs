/*
 * A GDI label printer adapter that draws documents onto the print page in millimetre units. A
 * single document is drawn at the origin. A document list is laid out as a grid: the first
 * document's margins and column count set the start and the row length. Each document then
 * advances the x position by its width plus column spacing, and after every columnNum documents a
 * new row begins.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Drawing.Printing;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters
{
    /// <summary>
    /// GDI条码打印机适配器
    /// </summary>
    public class GDIBarcodePrinter : GDIPrinter
    {
        /// <summary>
        /// 初始化GDI条码打印机适配器
        /// </summary>
        public GDIBarcodePrinter()
            : base(PrintAdapterType.GDIPrinter)
        {

        }

        /// <summary>
        /// 开始真正的打印操作
        /// </summary>
        /// <param name="printPageEventArgs">打印页面</param>
        /// <param name="printTask">打印任务</param>
        protected override void StartPrint(PrintPageEventArgs printPageEventArgs, PrintTask printTask)
        {
            var graphics = printPageEventArgs.Graphics;
            // All coordinates and sizes passed to GDICommand are interpreted as millimetres from
            // here on.
            graphics.PageUnit = System.Drawing.GraphicsUnit.Millimeter;
            graphics.Clear(System.Drawing.Color.White);
            if (printTask.PrintDocument != null)
            {
                PeltalinPrintDocument doc = printTask.PrintDocument;
                GDICommand.DrawGraphics(graphics, doc, 0, 0);
            }
            else if (printTask.PrintDocuments != null)
            {
                if (printTask.PrintDocuments.Count() > 0)
                {
                    var documents = printTask.PrintDocuments;
                    var firstPageDoc = documents.FirstOrDefault();

                    // A column count of 0 is treated as 1, meaning one document per row.
                    int columnNum = firstPageDoc.MarginWithGraphicsUnit.columnNum;
                    if (columnNum == 0)
                    {
                        columnNum = 1;
                    }
                    float startX = firstPageDoc.MarginWithGraphicsUnit.marginLeft;
                    float startY = firstPageDoc.MarginWithGraphicsUnit.marginTop;
                    // index counts the slots left in the current row and is reset when it reaches
                    // 0.
                    int index = columnNum;
                    foreach (var doc in documents)
                    {
                        if (index == 0)
                        {
                            index = columnNum;
                            // The row advance uses the height and rowSpace of the document that
                            // starts the new row, not the previous row. For example, with 2
                            // columns, marginLeft 3, width 40 and columnSpace 2, the documents go
                            // at x=3 and x=45. The third document is placed at x=3 one page height
                            // plus rowSpace lower.
                            startY += (float)doc.PageHeight;
                            startY += doc.MarginWithGraphicsUnit?.rowSpace ?? 0;
                            startX = firstPageDoc.MarginWithGraphicsUnit.marginLeft;
                        }
                        GDICommand.DrawGraphics(graphics, doc, startX, startY);
                        startX += (float)doc.PageWidth;
                        startX += doc.MarginWithGraphicsUnit?.columnSpace ?? 0;
                        index--;
                    }
                }
            }
        }
    }
}
