/*
 * Supplies the credit repayment ticket's layout to the print framework: paper width from user
 * options, the text template and the device label. Placeholders match TemplateField names on
 * RepayTicketTemplate, which computes the cashier number, store name and print time itself.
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
    /// 挂账还款小票打印数据读取器。
    /// 按用户配置的小票模板宽度输出。
    /// </summary>
    internal class RepayTicketDataReader : TagTicketDataReader
    {
        #region Protected Methods
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>().Get();
            // Widths 58, 80 and 110 map to their layouts; any other setting prints at 80.
            switch (userOption.SelectedTicketPrinterTemplate)
            {
                case 58:
                    {
                        return PrintTemplateSize.Ticket58;
                    }
                case 80:
                    {
                        return PrintTemplateSize.Ticket80;
                    }
                case 110:
                    {
                        return PrintTemplateSize.Ticket110;
                    }
                default:
                    {
                        return PrintTemplateSize.Ticket80;
                    }
            }
        }

        protected override string OnGetTemplate()
        {
            var sb = new StringBuilder();
            // Title line with its alignment, font and weight options, followed by a blank
            // separator line.
            sb.AppendLine("[$挂账还款小票$]-align<center>-font<large>-blod<true>".Localize());
            sb.AppendLine();
            sb.AppendLine("收银员工号：#{收银员工号}".Localize());//收银员工号
            sb.AppendLine("门店名称：#{门店名称}".Localize());//门店名称
            sb.AppendLine("打印时间：#{打印时间}".Localize());//打印时间
            sb.AppendLine("挂账账户名称：#{挂账账户名称}".Localize());//挂账账户名
            sb.AppendLine("还款金额：#{还款金额}".Localize());//还款金额
            sb.AppendLine("还款支付方式：#{还款支付方式}".Localize());//还款支付方式
            // This placeholder is filled from RepayTicketTemplate.UsedAmount.
            sb.AppendLine("剩余待还金额：#{剩余待还金额}".Localize());//剩余挂账金额
            return sb.ToString();
        }
        /// <summary>
        /// Names the output for the print framework with a localized label.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            commonProperty.DeviceName = "挂账还款小票".Localize();
        }
        #endregion
    }
}
