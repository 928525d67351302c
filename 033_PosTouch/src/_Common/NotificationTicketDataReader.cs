/*
 * Fills a fixed text template with the values for a notification ticket, so the print framework
 * can print a PopupMessage. The framework gets the template from GetTemplate, leaves it as it is
 * in Pretreatment, and resolves each #{name} placeholder by calling Read with that name as the
 * field. Title and body come from the message, and the store name comes from the signed-in
 * account. The page width comes from the user's kitchen printer template option, and the other
 * hooks return the input, an empty value or null.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PosTouch._Common
{
    public class NotificationTicketDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription
    {
        public Padding Margin { get; private set; } = new Padding(10, 10, 0, 0);

        /// <summary>
        /// 构造函数
        /// </summary>
        public NotificationTicketDataReader()
        {
            int printerTemplateWidthMillimeters = ObjectsContainer.GetObject<IUserOptionRepository>(false).Get().SelectedKitchenPrinterTemplate;
            // 纸面尺寸，宽度采用厨房打印机模板设置
            this.PageSize = new Size(printerTemplateWidthMillimeters, int.MaxValue);
        }

        /// <summary>
        /// The height is int.MaxValue, set in the constructor, so the page length puts no limit on
        /// how long the ticket can run.
        /// </summary>
        public Size PageSize { get; private set; }

        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            // Returns the list unchanged, so every printer offered is used, whatever the action or
            // model.
            return printers;
        }

        public CommonProperty GetCommonProperty(object model)
        {
            return new CommonProperty() { };
        }

        public string GetTemplate()
        {
            StringBuilder tpl = new StringBuilder();

            // Each name inside #{} must match a case in Read exactly, or that placeholder prints
            // as an empty string.
            tpl.AppendLine("[[#{通知标题}]]");
            tpl.AppendLine("#{通知内容}");

            tpl.AppendLine("#FEED{4}");
            tpl.AppendLine("负责人确认签名：");
            tpl.AppendLine("#{门店名称}");

            return tpl.ToString();
        }

        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            return tpl;
        }

        /// <summary>
        /// Returns "" rather than null when the model is not a PopupMessage or the field is
        /// unknown; for example, Read(msg, "通知内容") returns msg.message.
        /// </summary>
        public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            string output = "";
            if (model is PopupMessage)
            {
                PopupMessage r = model as PopupMessage;
                switch (field)
                {
                    case "通知标题": output = r.title; break;
                    case "通知内容": output = r.message; break;
                    // The store name comes from the current security context, not from the model,
                    // so it is the same for every message.
                    case "门店名称": output = SecurityContext.Account.Company; break;
                    default: break;
                }
            }

            return output;
        }

        public IEnumerable ReadCollection(object model, string collectionName)
        {
            // The template has no collection sections, so null is returned for any name.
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

        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; }
    }
}
