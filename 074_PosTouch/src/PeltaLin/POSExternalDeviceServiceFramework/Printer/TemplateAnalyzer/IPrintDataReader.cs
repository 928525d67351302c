/*
 * Reads values from a print model for a template: single fields with an optional format, named
 * collections, template pretreatment, the template text, page size and margin, and common
 * properties; it also filters printers through IPrinterFilter.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IPrintDataReader : IPrinterFilter
    {
        string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null);

        IEnumerable ReadCollection(object model, string collectionName);

        string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null);

        string GetTemplate();
        
        Size PageSize { get; }

        Padding Margin { get; }

        CommonProperty GetCommonProperty(object model);
    }
}
