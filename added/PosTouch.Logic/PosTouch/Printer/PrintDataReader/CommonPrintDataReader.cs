using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;

namespace PosTouch.Printer.PrintDataReader
{
    /// <summary>
    /// Print reader of the host's common print (a terminal sends a template and a print model,
    /// PrintModel, to print on the host's printers): the template is the one sent, its #{field}
    /// tokens read from the model's fields (PrintObjectBase.GetFieldValue), as the web printing
    /// reader does. A print for one kitchen printer goes to that printer only (its network address
    /// or reserve address); other prints go to every printer set for the action. Page size and
    /// margins are those the request sets.
    /// </summary>
    public class CommonPrintDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription, IPrinterInfoProvider
    {
        private readonly PrintAction action;
        private readonly string template;
        private readonly UserPrinter printer;

        public CommonPrintDataReader(PrintAction action, string template, UserPrinter printer)
        {
            this.action = action;
            this.template = template;
            this.printer = printer;
        }

        /// <summary>What the print is, shown in the print history.</summary>
        public string Description { get; set; }

        public Size PageSize { get; set; } = Size.Empty;

        public Padding Margin { get; set; } = Padding.Empty;

        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; set; } = new PaddingWithGraphicsUnit();

        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            if (printers == null || printer == null)
            {
                return printers;
            }
            return printers.Where(o => o is NetPrinter
                && (((NetPrinter)o).Address == printer.Address || (!string.IsNullOrEmpty(printer.ReserveAddress) && ((NetPrinter)o).Address == printer.ReserveAddress)))
                .ToList();
        }

        public CommonProperty GetCommonProperty(object model)
        {
            return new CommonProperty
            {
                Description = Description,
                DeviceName = printer?.Name ?? (action == PrintAction.KitchenTicket ? "厨房打印机" : "小票打印机"),
                DeviceId = printer?.UId,
                Address = printer?.Address,
                TableInfo = string.Empty
            };
        }

        public int? GetPrintQuantity(object model)
        {
            return null;
        }

        public List<string> GetSpecArrayRead()
        {
            return new List<string>();
        }

        public string GetTemplate()
        {
            return template;
        }

        public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printAdapters)
        {
            return new TemplateInfo { LabelPrintingTemplateType = TemplateProcessorType.TagTextTemplate };
        }

        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {
        }

        /// <summary>The template with each #{field} token replaced by the model's value.</summary>
        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            if (string.IsNullOrEmpty(tpl))
            {
                return tpl;
            }
            var builder = new StringBuilder();
            int index = 0;
            while (true)
            {
                int start = tpl.IndexOf("#{", index, StringComparison.Ordinal);
                int end = start >= 0 ? tpl.IndexOf('}', start) : -1;
                if (start < 0 || end < 0)
                {
                    builder.Append(tpl.Substring(index));
                    break;
                }
                builder.Append(tpl.Substring(index, start - index));
                builder.Append(Read(model, tpl.Substring(start, end - start + 1), null, source, sourceCollection));
                index = end + 1;
            }
            return builder.ToString();
        }

        /// <summary>
        /// The model's value of a "#{name}" field (empty when the model has the field without a
        /// value); a token the model does not know stays as it is.
        /// </summary>
        public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            var printObject = model as PrintObjectBase;
            if (printObject == null)
            {
                return string.Empty;
            }
            if (field != null && field.StartsWith("#{") && field.EndsWith("}"))
            {
                var value = printObject.GetFieldValue(field.Substring(2, field.Length - 3));
                if (value != null)
                {
                    return value.value?.ToString() ?? string.Empty;
                }
            }
            return field;
        }

        public IEnumerable ReadCollection(object model, string collectionName)
        {
            return null;
        }

        string IPrinterInfoProvider.GetPrinterImagePath(string imageName)
        {
            return null;
        }

        /// <summary>Characters a line of the printer's paper holds (58 mm 32, 110 mm 64, else 48).</summary>
        int IPrinterInfoProvider.LineCharCount
        {
            get
            {
                switch (((IPrinterInfoProvider)this).PrinterSize)
                {
                    case 58:
                        return 32;
                    case 110:
                        return 64;
                    default:
                        return 48;
                }
            }
        }

        /// <summary>The paper width of the kitchen printer (its print size 0 is 58 mm, 2 is 110 mm), else 80 mm.</summary>
        int IPrinterInfoProvider.PrinterSize
        {
            get
            {
                if (printer == null)
                {
                    return 80;
                }
                switch (printer.GetPrintSize())
                {
                    case 0:
                        return 58;
                    case 2:
                        return 110;
                    default:
                        return 80;
                }
            }
        }

        int IPrinterInfoProvider.LastEmptyLine
        {
            get { return 1; }
        }

        void IPrinterInfoProvider.SetClientPrinterSize(int? printSize)
        {
        }

        string IPrinterInfoProvider.GetTypeName(Type type)
        {
            return PrinterRetryUtils.GetTypeName(type);
        }

        void IPrinterInfoProvider.CheckTemplate(object model, ref string template)
        {
        }

        string IPrinterInfoProvider.SerializeModel(object model)
        {
            return PrinterRetryUtils.SerializeModel(model);
        }

        object IPrinterInfoProvider.DeserializeModel(string content)
        {
            return PrinterRetryUtils.DeserializeModel(content);
        }

        void IPrinterInfoProvider.ReportUsed()
        {
        }

        void IPrinterInfoProvider.BeforeParseRows(TemplateBuildArgs args, object model, IList<TemplateRow> rows)
        {
        }

        void IPrinterInfoProvider.AfterParseRow(TemplateBuildArgs args, object model, IList<TemplateRow> rows)
        {
        }

        void IPrinterInfoProvider.CheckQrcContent(ref string qrcContent)
        {
        }
    }
}
