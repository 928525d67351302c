/*
 * Contract for reading field values and collections from a model object for template printing, and
 * for exposing the template text, page size and margins; it also extends IPrinterFilter.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;

    public interface IPrintDataReader: IPrinterFilter
    {
        /// <summary>
        /// When omitted, format, source and sourceCollection all default to null.
        /// </summary>
        string Read(Object model, string field, string format = null, Object source = null, IEnumerable sourceCollection = null);

        IEnumerable ReadCollection(Object model, string collectionName);

        string Pretreatment(Object model, string tpl, Object source = null, IEnumerable sourceCollection = null);

        string GetTemplate();

        Size PageSize { get; }

        Padding Margin{get;}

        CommonProperty GetCommonProperty(object model);
    }
}
