/*
 * Renders one ticket page through GDI by switching the page to millimetre units, clearing it to
 * white, and then, if the task carries a document, handing that document to
 * GDICommand.DrawTicketGraphics to draw.
 */
using System.Drawing;
using System.Drawing.Printing;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class GDITicketPrinter : GDIPrinter
    {
        public GDITicketPrinter() : base(PrintAdapterType.TicketGDIPrinter)
        {
        }

        protected override void StartPrint(PrintPageEventArgs printPageEventArgs, PrintTask printTask)
        {
            Graphics currentPageGraphics = printPageEventArgs.Graphics;
            // Set before any drawing, so all coordinates and sizes used on this page are taken as
            // millimetres.
            currentPageGraphics.PageUnit = GraphicsUnit.Millimeter;
            currentPageGraphics.Clear(Color.White);

            // If there is no document, the page is still emitted, blank white.
            if (printTask.PrintDocument != null)
            {
                PeltalinPrintDocument posPrintDocument = printTask.PrintDocument;
                GDICommand.DrawTicketGraphics(currentPageGraphics, posPrintDocument);
            }
        }
    }
}
