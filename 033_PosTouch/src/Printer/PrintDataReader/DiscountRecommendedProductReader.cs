/*
 * Builds the text template for the discount-recommendation ticket: a heading, the original order
 * total, a product table, and one block per compared discount. The paper width comes from the
 * stored ticket printer option (58, 80 or 110). That width sets both the table column widths and
 * the length of the dash separators. OnGetPrinterSize stores the resolved size in
 * CurrentPrintSize, and GetLineString reads it from there, so separator width depends on that call
 * having run first.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.P;
using System.Text;

namespace PosTouch.Printer.PrintDataReader
{
    /// <summary>
    /// 优惠智能推荐数据读取类
    /// </summary>
    public class DiscountRecommendedProductReader : TagTicketDataReader
    {
        /// <summary>
        /// Maps the stored width to a size: 58 to Ticket58, 80 to Ticket80 and 110 to Ticket110,
        /// each also recorded in CurrentPrintSize for later separators. Any other value returns
        /// Ticket80 without touching CurrentPrintSize, which keeps its previous value (Ticket80 on
        /// a new instance).
        /// </summary>
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>().Get();

            switch (userOption.SelectedTicketPrinterTemplate)
            {
                case 58:
                    CurrentPrintSize = PrintTemplateSize.Ticket58;
                    return PrintTemplateSize.Ticket58;
                case 80:
                    CurrentPrintSize = PrintTemplateSize.Ticket80;
                    return PrintTemplateSize.Ticket80;
                case 110:
                    CurrentPrintSize = PrintTemplateSize.Ticket110;
                    return PrintTemplateSize.Ticket110;
                default:
                    return PrintTemplateSize.Ticket80;
            }
        }

        /// <summary>
        /// 根据打印机宽度，得到tables的尺寸
        /// </summary>
        /// <param name="printTemplateSize"></param>
        /// <returns></returns>
        private string GetTableCols(PrintTemplateSize? printTemplateSize)
        {
            // Widths of the three columns (name, quantity, subtotal): Ticket80 gives 26, 11 and 11
            // characters, 48 in all; Ticket58 and a null size take the default 16, 7 and 8.
            switch (printTemplateSize)
            {
                case PrintTemplateSize.Ticket80:
                    return "#table{26,11,11}";
                case PrintTemplateSize.Ticket110:
                    return "#table{35,15,15}";
                default:
                    return "#table{16,7,8}";
            }
        }
        /// <summary>
        /// 根据打印机的宽度显示
        /// </summary>
        /// <returns></returns>
        private string GetLineString()
        {
            var lineString = "";
            // Pads an empty string with dashes: 32 for Ticket58, 48 for Ticket80 and any unlisted
            // size, 64 for Ticket110.
            switch (CurrentPrintSize)
            {
                case PrintTemplateSize.Ticket58:
                    lineString = lineString.PadLeft(32, '-');
                    break;
                case PrintTemplateSize.Ticket80:
                default:
                    lineString = lineString.PadLeft(48, '-');
                    break;
                case PrintTemplateSize.Ticket110:
                    lineString = lineString.PadLeft(64, '-');
                    break;
            }
            return lineString;
        }
        protected override string OnGetTemplate()
        {
            StringBuilder printContent = new StringBuilder();
            printContent.AppendLine();
            printContent.AppendLine("[$优惠智能推荐$]-align<center>-font<large>-blod<true>");
            // This separator uses CurrentPrintSize as it stands before the OnGetPrinterSize call
            // below refreshes it; the later separators use the refreshed value.
            printContent.AppendLine(GetLineString());
            printContent.AppendLine("[$订单原价：#{订单原价}元$]-blod<true>");
            // Opens the column table that the #table:end line closes; the item rows below fill its
            // three columns.
            printContent.AppendLine(GetTableCols(OnGetPrinterSize()));
            // Paired #item lines open and close a block, and the #item1 pair sits inside the first
            // block; #item-商品信息 and #item-优惠信息 open blocks that carry a name.
            printContent.AppendLine("#item");
            printContent.AppendLine("[$#{商品分类}(原价：#{原价}元)$]-blod<true>");
            printContent.AppendLine("#item1");
            printContent.AppendLine("#col{0}#{商品名称}#col{1}[$x$]#{数量}-align<right>#col{2} #{小计}-align<right>");
            printContent.AppendLine("#item1");
            printContent.AppendLine("#item");
            printContent.AppendLine("#item-商品信息");
            printContent.AppendLine("#col{0}#{商品名称}#col{1}[$x$]#{数量}-align<right>#col{2} #{小计}-align<right>");
            printContent.AppendLine("#item");
            printContent.AppendLine();

            printContent.AppendLine(GetLineString());
            printContent.AppendLine("以下为优惠活动推荐对比信息");
            printContent.AppendLine(GetLineString());
            printContent.AppendLine("#item-优惠信息");
            printContent.AppendLine("[$优惠名称：#{优惠名称}$]-align<center>-blod<true>");
            printContent.AppendLine("[$可参与优惠的订单金额：#{可参与优惠的订单金额}元$]");
            printContent.AppendLine("[$优惠金额：#{优惠金额}元#{优惠券}$]-blod<true>");
            printContent.AppendLine("[$最终实付：#{最终实付}元#{最划算}$]-blod<true>");
            printContent.AppendLine(GetLineString());
            printContent.AppendLine("#item");
            printContent.AppendLine("#table:end");
            printContent.AppendLine();
            return printContent.ToString();
        }
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // Only DeviceName is set; the model is not read.
            commonProperty.DeviceName = "优惠智能推荐";
        }

        /// <summary>
        /// Holds the last size resolved by OnGetPrinterSize for GetLineString to use; starts at
        /// Ticket80.
        /// </summary>
        private PrintTemplateSize CurrentPrintSize { get; set; } = PrintTemplateSize.Ticket80;

    }
}
