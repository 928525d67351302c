/*
 * Lists the kinds of template processing and the processor contract that turns one model, or many
 * model structs, into PeltalinPrintDocument output for an adapter through a print data provider.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum TemplateProcessorType
    {
        LineTextTemplate = 0,
        CellJsonTemplate = 1,
        TagTextTemplate = 2,
        TagDriveTemplate = 3,
        /// <summary>
        /// FontBitmap and StringReplace are implicit and take 4 and 5.
        /// </summary>
        FontBitmap,
        StringReplace,
        /// <summary>
        /// Set far from 0 to 5, so it cannot collide with them.
        /// </summary>
        Preview = 34001,
    }

    public interface ITemplateProcessor
    {
        PeltalinPrintDocument GetPeltalinPrintDocument(IPrintAdapter adapter, object model, ITextTemplatePrintDataProvider reader);

        IEnumerable<PeltalinPrintDocument> GetPeltalinPrintDocuments(IPrintAdapter adapter,
            IEnumerable<TemplatePrintModelStruct> modelStructs, ITextTemplatePrintDataProvider reader);
    }
}
