using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public partial class PrintTask
    {
        /// <summary>
        /// The document of the task: the single document, else the page being printed of a
        /// many-page task (PageIndex, the first page before printing starts); null when it has none.
        /// </summary>
        public PeltalinPrintDocument GetPrintDocument()
        {
            if (PrintDocument != null || PrintDocuments == null)
            {
                return PrintDocument;
            }
            var documents = PrintDocuments.ToList();
            if (documents.Count == 0)
            {
                return null;
            }
            return documents[PageIndex >= 0 && PageIndex < documents.Count ? PageIndex : 0];
        }
    }
}
