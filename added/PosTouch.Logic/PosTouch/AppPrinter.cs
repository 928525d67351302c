using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader;

namespace PosTouch
{
    /// <summary>
    /// The till's print hub: one shared instance the screens and services hand their tickets to.
    /// Only the members callers use are here.
    /// </summary>
    public class AppPrinter
    {
        private static readonly AppPrinter current = new AppPrinter();

        private AppPrinter()
        {
        }

        /// <summary>The shared printer the templates print through.</summary>
        public static AppPrinter getAppPrinter()
        {
            return current;
        }

        /// <summary>
        /// Queues a tag-template ticket: the device framework's print service lays out
        /// <paramref name="template"/> with the reader's template and sends it to the printers the
        /// reader picks for <paramref name="action"/>.
        /// </summary>
        public void AddTagTicketItem(PrintAction action, object template, TagTicketDataReader reader)
        {
            PrintServiceFactory.Create().AddPrintTask(action, template, reader);
        }
    }
}
