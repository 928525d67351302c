/*
 * Supplies the print framework with the credit recharge ticket's layout: the paper width chosen in
 * user options, a text template whose #{...} placeholders are filled from RechargeTicketTemplate
 * fields of the same names, and the device label.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader;
using System.Text;

namespace PeltaLin.TicketChargeModule.Printer
{
    /// <summary>
    /// 挂账充值小票打印数据读取器。
    /// 按用户配置的小票模板宽度输出。
    /// </summary>
    internal class RechargeTicketDataReader : TagTicketDataReader
    {
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>().Get();
            // Maps the user's ticket width setting; any value other than 58, 80 or 110, such as
            // 76, falls back to the 80 layout.
            switch (userOption.SelectedTicketPrinterTemplate)
            {
                case 58:
                    return PrintTemplateSize.Ticket58;
                case 80:
                    return PrintTemplateSize.Ticket80;
                case 110:
                    return PrintTemplateSize.Ticket110;
                default:
                    return PrintTemplateSize.Ticket80;
            }
        }

        protected override string OnGetTemplate()
        {
            var sb = new StringBuilder();
            // The title line carries its alignment, font and weight options after the bracketed
            // text; the blank line then separates the header from the fields.
            sb.AppendLine("[$挂账充值小票$]-align<center>-font<large>-blod<true>".Localize());
            sb.AppendLine();
            sb.AppendLine("收银员：#{收银员姓名}".Localize());
            sb.AppendLine("收银员工号：#{收银员工号}".Localize());
            sb.AppendLine("门店名称：#{门店名称}".Localize());
            sb.AppendLine("挂账账户名称：#{挂账账户名称}".Localize());
            sb.AppendLine("充值前余额：#{充值前余额}".Localize());
            sb.AppendLine("本次充值金额：#{本次充值金额}".Localize());
            sb.AppendLine("充值后余额：#{充值后余额}".Localize());
            sb.AppendLine("充值时间：#{充值时间}".Localize());
            return sb.ToString();
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            commonProperty.DeviceName = "挂账充值小票".Localize();
        }
    }
}
