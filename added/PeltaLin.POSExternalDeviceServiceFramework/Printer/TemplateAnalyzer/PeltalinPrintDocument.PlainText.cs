using System.Linq;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public partial class PeltalinPrintDocument
    {
        /// <summary>
        /// The document's text as printed, one line per template row: the text cells of a row joined
        /// by a space (barcodes, images and feeds carry no text). The print history report
        /// (PrintHistoryReportService) uploads it as the content of a task.
        /// </summary>
        public string GetPlainTextContent()
        {
            var builder = new StringBuilder();
            if (Rows == null)
            {
                return string.Empty;
            }
            foreach (var row in Rows)
            {
                if (row == null)
                {
                    continue;
                }
                var texts = row.Cells.OfType<TextCell>().Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t));
                if (builder.Length > 0)
                {
                    builder.Append("\r\n");
                }
                builder.Append(string.Join(" ", texts));
            }
            return builder.ToString();
        }
    }
}
