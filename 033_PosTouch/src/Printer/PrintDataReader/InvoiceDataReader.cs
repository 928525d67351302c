/*
 * Prints the invoice receipt. The template text comes from a repository Invoice template for the
 * resolved paper size, or from a built-in layout when no size resolves or the repository returns
 * nothing. The paper size comes from the base client printer size first, then from the stored
 * ticket printer setting. IsNeedGetInvoiceAmount rebuilds the template each time and checks it for
 * the invoice amount placeholder.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System;
using System.Linq;
using System.Text;

namespace PosTouch.Printer.PrintDataReader
{
    /// <summary>
    /// 小票打印
    /// </summary>
    class InvoiceDataReader : TagTicketDataReader
    {

        /// <summary>
        /// 获取打印模板纸格式
        /// </summary>
        /// <returns></returns>
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            return GetTemplateSize();
        }

        /// <summary>
        /// Built-in layout: a centered, large, bold shop name, then the order fields and a 200*200
        /// QR code built from the electronic invoice placeholder.
        /// </summary>
        private string GetDefaultTemplate()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("[$#{店名}$]-align<center>-font<large>-blod<true>");
            sb.AppendLine("");

            sb.AppendLine("订单号：#{订单号}");
            sb.AppendLine("下单时间：#{下单时间}");
            sb.AppendLine("订单金额：#{订单金额}");
            sb.AppendLine();
            sb.AppendLine("扫码开票");
            sb.AppendLine("#QRC{#{电子发票}}-size<200*200>");

            return sb.ToString();
        }
        /// <summary>
        /// 获取打印模板
        /// </summary>
        /// <returns></returns>
        protected override string OnGetTemplate()
        {
            PrintTemplate template = GetNewTemplate();
            var jsonData = "";

            // A returned template's JsonData is used even when blank; only a null template falls
            // back to the built-in layout.
            if (template != null)
            {
                jsonData = template.JsonData;
            }
            else
            {
                jsonData = GetDefaultTemplate();
            }
            return jsonData;
        }


        private static PrintTemplate GetNewTemplate()
        {
            // Without a resolved size no repository lookup is made and null is returned. The
            // printer type argument is passed as null.
            var size = GetTemplateSize();
            if (size != null)
            {
                return ObjectsContainer.GetObject<IUserOptionRepository>().GetNewTemplate(null, PrintTemplateType.Invoice, size.Value);
            }

            return null;
        }

        /// <summary>
        /// 获取模板纸格式
        /// </summary>
        /// <returns></returns>
        private static PrintTemplateSize? GetTemplateSize()
        {
            // A client printer size, when set, overrides the stored option.
            if (ClientPrinterSize != null)
            {
                return GetPrintTemplateSize(ClientPrinterSize.Value);
            }

            var option = ObjectsContainer.GetObject<IUserOptionRepository>().Get();

            switch (option.SelectedTicketPrinterTemplate)
            {
                case 58:
                    return PrintTemplateSize.Ticket58;
                case 80:
                    return PrintTemplateSize.Ticket80;
                case 110:
                    return PrintTemplateSize.Ticket110;
            }

            return null;
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            var spaceblank = "";

            commonProperty.Description = "开票小票" + spaceblank;
        }

        /// <summary>
        /// 是否有开票金额
        /// </summary>
        /// <returns></returns>
        public bool IsNeedGetInvoiceAmount()
        {
            // A null template text counts as false.
            return OnGetTemplate()?.Contains("#{开票金额}") ?? false;
        }
    }
}
