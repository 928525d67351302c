/*
 * Implements the print-data, filter, description and printer-info interfaces with no behaviour:
 * every method with a result returns null, every void method does nothing, and page size, margins
 * and the printer-info numbers are plain auto-properties. Any code using this provider must handle
 * null from each lookup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    internal class TemplateTransferProvider : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription, IPrinterInfoProvider
    {
        public Size PageSize { get; set; }
        public Padding Margin { get; set; }
        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; set; }
        /// <summary>
        /// Returns null, not an empty sequence, so callers must check before enumerating.
        /// </summary>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            return null;
        }

        public CommonProperty GetCommonProperty(object model)
        {
            return null;
        }

        public int? GetPrintQuantity(object model)
        {
            return null;
        }

        public List<string> GetSpecArrayRead()
        {
            return null;
        }

        public string GetTemplate()
        {
            return null;
        }

        public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printAdapters)
        {
            return null;
        }

        public string Pretreatment(object model, string tpl, object source = null, System.Collections.IEnumerable sourceCollection = null)
        {
            return null;
        }

        public string Read(object model, string field, string format = null, object source = null, System.Collections.IEnumerable sourceCollection = null)
        {
            return null;
        }

        public System.Collections.IEnumerable ReadCollection(object model, string collectionName)
        {
            return null;
        }

        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {
        }

        #region IPrinterInfoProvider
        /// <summary>
        /// These properties only keep what is assigned; until then they read 0, or null for
        /// ClientPrinterSize.
        /// </summary>
        public int LineCharCount { get; set; }

        public int PrinterSize { get; set; }

        public int LastEmptyLine { get; set; }

        public int? ClientPrinterSize { get; set; }


        /// <summary>
        /// The row hooks and the two check methods change nothing; the ref arguments come back as
        /// passed.
        /// </summary>
        public void AfterParseRow(TemplateBuildArgs args, object model, IList<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows.TemplateRow> rows)
        {
        }

        public void BeforeParseRows(TemplateBuildArgs args, object model, IList<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows.TemplateRow> rows)
        {
        }

        public void CheckQrcContent(ref string qrcContent)
        {
        }

        public void CheckTemplate(object model, ref string template)
        {
        }

        /// <summary>
        /// Deserializing and serializing both give null, so a model cannot pass through this
        /// provider and back.
        /// </summary>
        public object DeserializeModel(string content)
        {
            return null;
        }

        public string GetPrinterImagePath(string imageName)
        {
            return null;
        }

        public string GetTypeName(Type type)
        {
            return null;
        }

        public void ReportUsed()
        {
        }

        public string SerializeModel(object model)
        {
            return null;
        }

        public void SetClientPrinterSize(int? printSize)
        {
        }

        #endregion
    }
}
