/*
 * Prints a reminder that a low-income takeaway order must be accepted by hand. The template shows
 * the platform and the dispatch number followed by a fixed instruction line. LowIncomeOrderNotice
 * is the template type the base class uses when it converts a non-IBaseTemp source. The ticket
 * width follows the saved user option.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System.Text;

namespace PosTouch.Printer.PrintDataReader.WebOrder
{
    public class LowIncomeOrderNoticeDataReader : TagTicketTempDataReader
    {
        /// <summary>
        /// The repository is resolved once for the lifetime of the reader.
        /// </summary>
        IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.LowIncomeOrderNotice;
        }

        /// <summary>
        /// 58, 80 and 110 pick a ticket size; any other stored width returns null.
        /// </summary>
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            switch (userOptionRepository.Get().SelectedTicketPrinterTemplate)
            {
                case 58:
                    return PrintTemplateSize.Ticket58;
                case 80:
                    return PrintTemplateSize.Ticket80;
                case 110:
                    return PrintTemplateSize.Ticket110;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only the platform name and the dispatch number are placeholders; the instruction text
        /// prints verbatim.
        /// </summary>
        protected override string OnGetTemplate()
        {
            StringBuilder info = new StringBuilder();
            info.AppendLine("[$低收入外卖单手动接单提醒$]-align<center>-font<large>-blod<true>");
            info.AppendLine();
            info.AppendLine("#{外卖平台名称}：#{派单序号}");
            info.AppendLine();
            info.AppendLine("低收入外卖订单，按外卖平台要求需手动接单，请及时到POS-网单界面，进行手动确认接单。");
            return info.ToString();
        }

        /// <summary>
        /// A null property object is skipped. Only a DataTemp model supplies the description, taken
        /// from its title.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            if (commonProperty == null) return;
            if (model is P.DataTemp)
            {
                var couponModel = model as P.DataTemp;
                commonProperty.Description = couponModel.Title;
            }
            commonProperty.DeviceName = "小票打印机(低收入订单提醒小票)";
        }
    }
}
