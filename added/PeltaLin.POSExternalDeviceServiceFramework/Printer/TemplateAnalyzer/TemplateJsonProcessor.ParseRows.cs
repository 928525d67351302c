using System.Collections.Generic;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public partial class TemplateJsonProcessor
    {
        /// <summary>
        /// Rebuilds the rows of a JSON template for a model (a print retried from its stored
        /// model): the template is pretreated with the model and each widget item becomes a row,
        /// as GetPeltalinPrintDocument does.
        /// </summary>
        public IEnumerable<TemplateRow> ParseRows(IPrintAdapter adapter, string template, object model, ITextTemplatePrintDataProvider reader)
        {
            var pretreated = reader.Pretreatment(model, template, null);
            TemplateJsonParamItem[] paramItems = JsonHelper.ToObject<TemplateJsonParamItem[]>(pretreated);
            var rows = new List<TemplateRow>();
            foreach (var item in paramItems)
            {
                GetPrintDocumentRow(model, reader, rows, item);
            }
            return rows;
        }
    }
}
