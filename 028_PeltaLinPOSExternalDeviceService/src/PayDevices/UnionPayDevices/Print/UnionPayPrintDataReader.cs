/*
 * Feeds receipt text to the template printing framework for UnionPay printing. The template is one
 * placeholder, #{打印内容}. Read resolves that placeholder from a UnionPayPrintModel's PrintContent.
 * Filter switches off AutoOpenCashBox on every printer's settings before printing. The other
 * interface members return null, do nothing, or pass their input back unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices.Print
{
    internal class UnionPayPrintDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription
    {
        /// <summary>
        /// 以毫米为单位的页面尺寸
        /// </summary>
        public Size PageSize { get; private set; }

        public Padding Margin { get; private set; }

        /// <summary>
        /// The adapters' settings are changed in place, and the same sequence is returned. A null
        /// or empty sequence passes through untouched, and null items or settings are skipped.
        /// </summary>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            if (printers != null && printers.Count() > 0)
            {
                foreach (var item in printers)
                {
                    if (item != null && item.Settings != null)
                        item.Settings.AutoOpenCashBox = false;
                }
            }

            return printers;
        }

        public CommonProperty GetCommonProperty(object model)
        {
            return new CommonProperty()
            {
                Description = "银联打印",
            };
        }

        public string GetTemplate()
        {
            var strTpl = new StringBuilder();

            // This name must match the case label in Read, or the printed content comes out empty.
            strTpl.AppendLine("#{打印内容}");

            return strTpl.ToString();
        }

        /// <summary>
        /// Any other model type or field name gives "". A null PrintContent is returned as null.
        /// </summary>
        public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            var result = "";

            ////处理自己的消息模型
            if (model is UnionPayPrintModel)
            {
                UnionPayPrintModel tmpModel = model as UnionPayPrintModel;
                if (tmpModel != null)
                {
                    switch (field)
                    {
                        case "打印内容":
                            result = tmpModel.PrintContent;
                            break;
                    }
                }
            }
            else
                result = "";

            return result;
        }

        /// <summary>
        /// The template reaches parsing unchanged.
        /// </summary>
        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            return tpl;
        }

        public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printers)
        {
            return null;
        }

        public IEnumerable ReadCollection(object model, string collectionName)
        {
            return null;
        }

        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; private set; }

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
    }
}
