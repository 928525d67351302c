/*
 * Adapts one WebPrinterSetting and its template text to the print framework's provider interfaces,
 * so a print job can take its template, page geometry, paper width and device name from the stored
 * setting. The constructor fixes page size and margins from the label spec for ticket types
 * printed as pages, and the explicit IPrinterInfoProvider members map the setting's paper size to
 * widths and character counts. Pretreatment fills "#{name}" placeholders in template text by
 * scanning with ParseField and resolving each field through Read against a PrintObjectBase model.
 */
using PeltaLin.Comm;
using PeltaLin.Comm.Serialize;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceService.Printer
{
    public class PrintModelTemplateDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription, IPrinterInfoProvider
    {
        public PrintModelTemplateDataReader(WebPrinterSetting setting, WebLabelPrinterSpec labelSpec, string template)
        {
            this.setting = setting;
            this.template = template;
            this.labelSpec = labelSpec;
            // Only FreeTicket and Label settings get page geometry; for any other ticket type,
            // PageSize and Margin stay Empty and MarginWithGraphicsUnit keeps its default
            // instance.
            if (setting.ticketType == WebTicketType.FreeTicket || setting.ticketType == WebTicketType.Label)
            {
                var labelPrinterSpec = labelSpec;
                if (labelPrinterSpec != null)
                {
                    PageSize = new Size(labelPrinterSpec.pageWidth, labelPrinterSpec.pageHeight);
                    // Padding takes left, top, right, bottom, hence the reordering from the spec's
                    // left, right, top, bottom properties.
                    Margin = new Padding(labelPrinterSpec.marginLeft, labelPrinterSpec.marginTop, labelPrinterSpec.marginRight, labelPrinterSpec.marginBottom);
                    // Assignable here although get-only, because a getter-only auto-property can
                    // be set in the constructor.
                    MarginWithGraphicsUnit = new PaddingWithGraphicsUnit()
                    {
                        PrintPageWidth = labelPrinterSpec.pageWidth,
                        graphicsUnit = GraphicsUnit.Millimeter,
                        columnNum = 1,
                        rowNum = 1,
                        marginLeft = labelPrinterSpec.marginLeft,
                        marginTop = labelPrinterSpec.marginTop,
                        marginRight = labelPrinterSpec.marginRight,
                        marginBottom = labelPrinterSpec.marginBottom
                    };
                    // Returns early so the zeroed fallback below is not applied when a spec
                    // exists.
                    return;
                }
                // With no label spec, PageSize and Margin stay Empty and the unit-aware margins
                // are all zero millimetres.
                MarginWithGraphicsUnit = new PaddingWithGraphicsUnit()
                {
                    PrintPageWidth = 0,
                    graphicsUnit = GraphicsUnit.Millimeter,
                    columnNum = 1,
                    rowNum = 1,
                    marginLeft = 0,
                    marginTop = 0,
                    marginRight = 0,
                    marginBottom = 0
                };
            }
        }

        public Size PageSize { get; set; } = Size.Empty;
        public Padding Margin { get; set; } = Padding.Empty;
        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; } = new PaddingWithGraphicsUnit();

        private WebPrinterSetting setting;
        private WebLabelPrinterSpec labelSpec;
        private string template;

        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            // Every printer passed in is kept, whatever the action or model.
            return printers;
        }

        public CommonProperty GetCommonProperty(object model)
        {
            CommonProperty commonProperty = new CommonProperty();
            string name = string.Empty;
            // Ticket types other than the three listed leave DeviceName as an empty string.
            switch (setting.ticketType)
            {
                case WebTicketType.Ticket:
                    name = "小票打印机";
                    break;
                case WebTicketType.FreeTicket:
                    name = "门票打印机";
                    break;
                case WebTicketType.Label:
                    name = "标签打印机";
                    break;
                default:
                    break;
            }
            commonProperty.DeviceName = name;
            return commonProperty;
        }

        public int? GetPrintQuantity(object model)
        {
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        /// <summary>
        /// Characters per printed line for each paper width, e.g. Ticket58 gives 32; any other size
        /// falls back to the 80 mm count of 48.
        /// </summary>
        int IPrinterInfoProvider.LineCharCount
        {
            get
            {
                switch (setting.printerSize)
                {
                    case PrintTemplateSize.Ticket80:
                        return 48;
                    case PrintTemplateSize.Ticket58:
                        return 32;
                    case PrintTemplateSize.Ticket110:
                        return 64;
                    default:
                        return 48;
                }
            }
        }

        /// <summary>
        /// Paper width in millimetres taken from the size name; unknown sizes count as 80.
        /// </summary>
        int IPrinterInfoProvider.PrinterSize
        {
            get
            {
                switch (setting.printerSize)
                {
                    case PrintTemplateSize.Ticket80:
                        return 80;
                    case PrintTemplateSize.Ticket58:
                        return 58;
                    case PrintTemplateSize.Ticket110:
                        return 110;
                    default:
                        return 80;
                }
            }
        }

        /// <summary>
        /// Fixed at one trailing blank line.
        /// </summary>
        int IPrinterInfoProvider.LastEmptyLine
        {
            get
            {
                return 1;
            }
        }

        void IPrinterInfoProvider.AfterParseRow(TemplateBuildArgs args, object model, IList<TemplateRow> rows)
        {
        }

        void IPrinterInfoProvider.BeforeParseRows(TemplateBuildArgs args, object model, IList<TemplateRow> rows)
        {
        }

        void IPrinterInfoProvider.CheckQrcContent(ref string qrcContent)
        {
        }

        void IPrinterInfoProvider.CheckTemplate(object model, ref string template)
        {
        }

        object IPrinterInfoProvider.DeserializeModel(string content)
        {
            // Model JSON is always read as a PrintModel, whatever type was serialised.
            return JsonSerializer.Deserialize<PrintModel>(content);
        }

        string IPrinterInfoProvider.GetPrinterImagePath(string imageName)
        {
            return null;
        }

        string IPrinterInfoProvider.GetTypeName(Type type)
        {
            // Short type name without its namespace, e.g. System.String gives String.
            return type.Name;
        }

        void IPrinterInfoProvider.ReportUsed()
        {
        }

        void IPrinterInfoProvider.SetClientPrinterSize(int? printSize)
        {
        }

        string IPrinterInfoProvider.SerializeModel(object model)
        {
            return JsonSerializer.Serialize(model);
        }
        private bool ParseField(string template, ref int index, out string field)
        {
            // Scans from index for the next '#{' and ends the field at the first '}' after it, so
            // nested braces are not supported; a '#{' with no closing brace ends the scan.
            int start = template.IndexOf("#{", index);
            if (start >= 0)
            {
                int end = template.IndexOf("}", start);
                if (end > start)
                {
                    // field includes the markers, e.g. "#{total}"; index moves to the field start,
                    // not past it, and the caller advances it.
                    field = template.Substring(start, end - start + 1);
                    index = start;
                    return true;
                }
            }
            field = null;
            return false;
        }

        public string Pretreatment(object model, string tpl, object source = null, System.Collections.IEnumerable sourceCollection = null)
        {
            // start marks the first character not yet copied to the output.
            int index = 0, start = index;
            StringBuilder builder = new StringBuilder();
            string field;
            // Trace for "Sum: #{total} units": ParseField sets index to 5 with field "#{total}",
            // the literal "Sum: " is copied, Read supplies the value, and index and start move to
            // 13 so the scan resumes after the brace.
            while (ParseField(tpl, ref index, out field))
            {
                if (index > start)
                {
                    builder.Append(tpl.Substring(start, index - start));
                }

                string value = Read(model, field, null, source, sourceCollection);
                if (value != null)
                {
                    builder.Append(value);
                }
                index += field.Length;
                start = index;
            }
            // Text after the last field, including any unclosed '#{', is copied unchanged.
            if (start < tpl.Length)
            {
                builder.Append(tpl.Substring(start));
            }

            return builder.ToString();
        }

        public string Read(object model, string field, string format = null, object source = null, System.Collections.IEnumerable sourceCollection = null)
        {
            var modelValue = model as PrintObjectBase;
            // Models that are not PrintObjectBase give an empty string for every field.
            if (modelValue != null)
            {
                if (field.StartsWith("#{") && field.EndsWith("}"))
                {                   
                    //字段
                    string fieldName = field.Substring(2, field.Length - 3);
                    var fieldValue = modelValue.GetFieldValue(fieldName);
                    if (fieldValue != null)
                    {
                        // A known field holding null prints as empty; an unknown field, for which
                        // GetFieldValue returns null, falls through and the placeholder text
                        // itself is printed.
                        if (fieldValue.value == null)
                        {
                            return string.Empty;
                        }
                        return fieldValue.value.ToString();
                    }
                }
                return field;
            }
            return string.Empty;
        }

        public IEnumerable ReadCollection(object model, string collectionName)
        {
            throw new NotImplementedException();
        }

        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {
            throw new NotImplementedException();
        }
    }
}
