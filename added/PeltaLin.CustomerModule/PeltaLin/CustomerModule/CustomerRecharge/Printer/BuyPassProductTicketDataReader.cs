using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader;

namespace PeltaLin.CustomerModule.CustomerRecharge.Printer
{
    /// <summary>
    /// The receipt of a pass card bought by a member (held in no part; written from PrinterServices.PrintBuyPassProduct
    /// and the fields of BuyPassProductTicketTemplate): the store, cashier, guider and time, the member, the cards
    /// bought (the template's unnamed list) and the member's cards still usable (list "可用次卡").
    /// </summary>
    internal class BuyPassProductTicketDataReader : TagTicketDataReader
    {
        /// <summary>The ticket printer's paper (58, 80 or 110 mm in the user options; 80 mm otherwise).</summary>
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            switch (ObjectsContainer.GetObject<IUserOptionRepository>().Get()?.SelectedTicketPrinterTemplate)
            {
                case 58:
                    return PrintTemplateSize.Ticket58;
                case 110:
                    return PrintTemplateSize.Ticket110;
                default:
                    return PrintTemplateSize.Ticket80;
            }
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            commonProperty.Description = "购买次卡".Localize();
        }

        protected override string OnGetTemplate()
        {
            var content = new StringBuilder();
            content.AppendLine("[$购买次卡$]-align<center>-font<large>-blod<true>".Localize());
            content.AppendLine();
            content.AppendLine("门店：#{门店}".Localize());
            content.AppendLine("收银员：#{收银员}".Localize());
            content.AppendLine("导购员：#{导购员}".Localize());
            content.AppendLine("购买时间：#{购买时间}".Localize());
            content.AppendLine("------------------------------------------------");
            content.AppendLine("会员卡号：#{会员卡号}".Localize());
            content.AppendLine("会员姓名：#{会员姓名}".Localize());
            content.AppendLine("------------------------------------------------");
            content.AppendLine("#item");
            content.AppendLine("#{次卡名称} ×#{数量}  #{价格}".Localize());
            content.AppendLine("#item");
            content.AppendLine("支付方式：#{支付方式}".Localize());
            content.AppendLine("会员余额：#{会员余额}".Localize());
            content.AppendLine("会员积分：#{会员积分}".Localize());
            content.AppendLine("* 可用次卡：".Localize());
            content.AppendLine("#item-可用次卡");
            content.AppendLine("  #{次卡信息}");
            content.AppendLine("#item");
            return content.ToString();
        }
    }
}
