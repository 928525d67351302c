/*
 * Supplies the print template and job details for product-request tickets by overriding three
 * hooks of TagTicketDataReader. The template is read from ProductRequestTicket.dpt under the
 * application's DPT folder. When that file is missing, a built-in default sized for the printer is
 * written there, so later calls read the saved file instead. The printer size hook maps the user's
 * selected ticket template number to a PrintTemplateSize.
 */
using System;
using System.IO;
using System.Text;
using PeltaLin.Domain;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.Printer.PrintDataReader.Ticket
{
    public class ProductRequestTicketDataReader : TagTicketDataReader
    {
        /// <summary>
        /// Layout for 80 mm paper: the #table column widths 21+9+9+9 add up to 48, the same as the
        /// 48-dash separator lines.
        /// </summary>
        private const string DefaultTemplate80 =
            "配货门店：#{配货门店}\n申请时间：#{申请时间}\n总数量：#{总数量}\n" +
            "------------------------------------------------\n" +
            "#table{21,9,9,9}\n" +
            "#col{0}品名#col{1}单位#col{2}[$数量$]-align<right>#col{3}[$订货价$]-align<right>\n" +
            "#item\n" +
            "#col{0}#{品名}#col{1}#{单位}#col{2}#{数量}-align<right>#col{3}#{订货价}-align<right>\n" +
            "[?-#{规格}-suffix</>#{尺码}-suffix</>#{颜色}?]\n" +
            "#item\n" +
            "#table:end\n" +
            "------------------------------------------------\n" +
            "合计：#{合计}\n" +
            "[?备注：#{备注}?]";

        /// <summary>
        /// Layout for 58 mm paper: the column widths 11+7+7+7 add up to 32, matching its 32-dash
        /// separators.
        /// </summary>
        private const string DefaultTemplate58 =
            "配货门店：#{配货门店}\n申请时间：#{申请时间}\n总数量：#{总数量}\n" +
            "--------------------------------\n" +
            "#table{11,7,7,7}\n" +
            "#col{0}品名#col{1}单位#col{2}[$数量$]-align<right>#col{3}[$订货价$]-align<right>\n" +
            "#item\n" +
            "#col{0}#{品名}#col{1}#{单位}#col{2}#{数量}-align<right>#col{3}#{订货价}-align<right>\n" +
            "[?-#{规格}-suffix</>#{尺码}-suffix</>#{颜色}?]\n" +
            "#item\n" +
            "#table:end\n" +
            "--------------------------------\n" +
            "合计：#{合计}\n" +
            "[?备注：#{备注}?]";

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            if (model is ProductRequestPrintModel)
            {
                string strInfo = string.Empty;
                ProductRequestPrintModel modelInfo = model as ProductRequestPrintModel;
                // A null Items list makes the null-conditional comparison false, so the count
                // suffix stays empty. For example, 3 items give TargetUser + " 共3个商品".
                if (modelInfo.Items?.Count > 0)
                {
                    strInfo = " 共" + modelInfo.Items.Count + "个商品";
                }
                commonProperty.Description = modelInfo.TargetUser + strInfo;
                commonProperty.DeviceName = "小票打印机(订货)";
                commonProperty.TableInfo = string.Empty;
            }
        }

        protected override string OnGetTemplate()
        {
            //打印规格代码：58,80,110...
            var filePath = SysHelperBase.APPCURRPATH + "DPT";
            // The DPT folder must exist before the default template can be written to it on first
            // use.
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            filePath = Path.Combine(filePath, "ProductRequestTicket.dpt");
            string strData;
            if (File.Exists(filePath))
            {
                strData = File.ReadAllText(filePath);
            }
            else
            {
                // Only a size of exactly 58 selects the narrow default; 80, 110 and any other size
                // get the 48-wide one. Because the default is saved to disk, an existing file
                // takes precedence on later calls, even if the printer size changes.
                strData = ((IPrinterInfoProvider)this).PrinterSize == 58 ? DefaultTemplate58 : DefaultTemplate80;
                File.WriteAllText(filePath, strData, Encoding.UTF8);
            }
            return strData;
        }

        protected override System.Nullable<PrintTemplateSize> OnGetPrinterSize()
        {
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>(false).Get();
            // Sizes other than 58, 80 and 110 return null.
            switch (userOption.SelectedTicketPrinterTemplate)
            {
                case 58: return PrintTemplateSize.Ticket58;
                case 80: return PrintTemplateSize.Ticket80;
                case 110: return PrintTemplateSize.Ticket110;
                default: return null;
            }
        }
    }
}
