/*
 * Supplies print data for a tax invoice slip. Its template holds two placeholder lines, and Read
 * fills them from an InvoiceTicketPrintModel: the journal text and a QR code directive wrapping
 * the verification code. Page width comes from a stored user option and height is effectively
 * unlimited. The remaining interface members pass their input through or return null or nothing.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.Core;
using System.Security.Cryptography;
using Newtonsoft.Json;
using PosTouch.ViewModels.Print.Invoice.VSDC;

namespace PosTouch._Common
{
    /// <summary>
    /// 这是一个典型的格式化；
    /// </summary>
    public class InvoiceTicketDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription
    {
        /// <summary>
        /// Padding takes left, top, right and bottom, so this is 10 left, 10 top and no right or
        /// bottom margin.
        /// </summary>
        public Padding Margin { get; private set; } = new Padding(10, 10, 0, 0);

        public InvoiceTicketDataReader()
        {
            // Reads user options from the database once, at construction; the stored template
            // value becomes the page width in PageSize.
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>().GetInDB();
            var width = userOption.SelectedKitchenPrinterTemplate;
            PageSize = new Size(width, int.MaxValue);
        }

        public Size PageSize { get; private set; }

        /// <summary>
        /// No filtering: every printer passed in receives the job.
        /// </summary>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            return printers;
        }

        public CommonProperty GetCommonProperty(object model)
        {

            return new CommonProperty();
        }

        /// <summary>
        /// Each placeholder name must match a case in Read exactly, or that line prints as empty
        /// text.
        /// </summary>
        public string GetTemplate()
        {
            StringBuilder _builder = new StringBuilder();
            //打印内容
            _builder.AppendLine("#{税票内容}");
            
            //打印二维码
            _builder.AppendLine("#{二维码}");

            return _builder.ToString();
        }

        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            return tpl;
        }

        /// <summary>
        /// Any other model type or unknown field yields "". When InvoiceContent is null, the
        /// content field yields null through the ?. operator.
        /// </summary>
        public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            string result = "";
            if (model is InvoiceTicketPrintModel)
            {
                InvoiceTicketPrintModel _con = model as InvoiceTicketPrintModel;
                if (_con != null)
                    switch (field)
                    {
                        case "税票内容":
                            result = _con.InvoiceContent?.Journal;
                            break;
                        case "二维码":
                            if (!string.IsNullOrEmpty(_con.InvoiceContent?.VerificationQRCode))
                            {
                                // Produces "#QRC{abc}" for a code "abc"; an empty or missing code
                                // leaves the line as "".
                                result = string.Format("{0}{1}{2}", "#QRC{", _con.InvoiceContent?.VerificationQRCode, "}");
                            }
                            break;
                        default:
                            break;
                    }
            }
            else
                result = "";
            return result;

        }

        /// <summary>
        /// No collection data is offered; this and the other remaining members return null or do
        /// nothing.
        /// </summary>
        public IEnumerable ReadCollection(object model, string collectionName)
        {
            return null;
        }

        public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printers)
        {
            return null;
        }

        public int? GetPrintQuantity(object model)
        {
            return null;
        }

        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {

        }

        public List<string> GetSpecArrayRead()
        {
            return null;
        }

        public PaddingWithGraphicsUnit MarginWithGraphicsUnit
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Carries only the invoice response whose journal and QR code Read prints.
    /// </summary>
    [Serializable]
    public class InvoiceTicketPrintModel
    {
        /// <summary>
        /// 税票内容
        /// </summary>
        public InvoiceResponse InvoiceContent { get; set; }
    }
}
