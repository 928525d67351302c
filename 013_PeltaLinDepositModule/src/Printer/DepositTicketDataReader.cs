/*
 * Supplies the deposit receipt to the tag-based printer reader. It picks a paper-width template
 * from the user's printer option and builds the receipt layout as localized markup text. The
 * #{...} placeholders are filled from the fields of the model being printed.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Text;
using PosTouch.Printer.PrintDataReader;

namespace PeltaLin.DepositModule.Printer
{
    class DepositTicketDataReader : TagTicketDataReader
    {
        /// <summary>
        /// The user option is read on each call. Widths 58, 80 and 110 map to their templates, and
        /// any other value falls back to the 80 template.
        /// </summary>
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>().Get();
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

        /// <summary>
        /// Each AppendLine is one receipt line. The deposit code placeholder is used twice: once as
        /// text and once inside the centered BARCODE line.
        /// </summary>
        protected override string OnGetTemplate()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(LocalizeExtensions.Localize("[$订金收取小票$]-align<center>-font<large>-blod<true>"));
            sb.AppendLine();
            sb.AppendLine(LocalizeExtensions.Localize("订金金额：#{订金金额}"));
            sb.AppendLine(LocalizeExtensions.Localize("收取时间：#{收取时间}"));
            sb.AppendLine(LocalizeExtensions.Localize("支付方式：#{支付方式}"));
            sb.AppendLine(LocalizeExtensions.Localize("操作人：#{操作人}"));
            sb.AppendLine(LocalizeExtensions.Localize("手机号：#{手机号}"));
            sb.AppendLine(LocalizeExtensions.Localize("[$桌号：#{区域}－#{桌号}$]-check<#{桌号}>"));
            sb.AppendLine(LocalizeExtensions.Localize("订金编码：#{订金编码}"));
            sb.AppendLine(LocalizeExtensions.Localize("#BARCODE{#{订金编码}}-align<center>"));

            return sb.ToString();
        }

        /// <summary>
        /// Only the description is set. The model argument is not read here.
        /// </summary>
        protected override void OnInitCommonProperty(POSExternalDeviceServiceFramework.Printer.CommonProperty commonProperty, object model)
        {
            commonProperty.Description = LocalizeExtensions.Localize("订金收取小票");
        }
    }
}
