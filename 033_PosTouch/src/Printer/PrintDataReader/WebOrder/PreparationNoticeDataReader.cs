/*
 * Prints a preparation reminder for a pre-ordered takeaway. The template shows the platform, the
 * dispatch number, the expected delivery time, the web order number, the suggested preparation
 * time, the rider's expected arrival and the print time. ThirdPartWebOrderPreparationNotice is the
 * template type passed to the source's builder during conversion. The ticket width follows the
 * saved user option.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System.Text;

namespace PosTouch.Printer.PrintDataReader.WebOrder
{
    public class PreparationNoticeDataReader : TagTicketTempDataReader
    {
        /// <summary>
        /// One repository instance serves every size lookup made by this reader.
        /// </summary>
        IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.ThirdPartWebOrderPreparationNotice;
        }

        /// <summary>
        /// 58, 80 and 110 map to ticket sizes; other values give null.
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

        protected override string OnGetTemplate()
        {
            StringBuilder info = new StringBuilder();
            info.AppendLine("[$外卖预订单备餐提醒$]-align<center>-font<large>-blod<true>");
            info.AppendLine();
            info.AppendLine("#{外卖平台名称}：#{派单序号}");
            info.AppendLine("--------------------------------");
            info.AppendLine("预计送达时间：#{预计送达时间}");
            info.AppendLine("--------------------------------");
            info.AppendLine("网单号：#{网单号}");
            info.AppendLine("建议备餐时间：#{建议备餐时间}");
            // The printed label reads 骑手预计到店时间 but the placeholder is #{预计骑手到店时间}. The data must
            // supply the key in the placeholder's word order.
            info.AppendLine("骑手预计到店时间：#{预计骑手到店时间}");
            info.AppendLine("打印时间：#{打印时间}");
            return info.ToString();
        }

        /// <summary>
        /// A null property object is ignored. A DataTemp's title becomes the description.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            if (commonProperty == null) return;
            if (model is P.DataTemp)
            {
                var couponModel = model as P.DataTemp;
                commonProperty.Description = couponModel.Title;
            }
            commonProperty.DeviceName = "小票打印机(外卖预订单备餐提醒小票)";
        }
    }
}
