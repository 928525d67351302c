/*
 * Prints a reminder ticket for a changed takeaway order remark. The fixed template has
 * placeholders for the platform, the dispatch number, the new and old remark, the web order
 * number, the order time and the print time. ThirdPartWebOrderCommentUpdate is the template type
 * the base class hands to the source's builder when converting the model. The ticket width follows
 * the saved user option.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System.Text;

namespace PosTouch.Printer.PrintDataReader.WebOrder
{
    public class CommentUpdateDataReader : TagTicketTempDataReader
    {
        /// <summary>
        /// The repository is resolved once per reader instance.
        /// </summary>
        IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.ThirdPartWebOrderCommentUpdate;
        }

        /// <summary>
        /// 58, 80 and 110 map to ticket sizes; any other stored value gives null.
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
        /// The template is rebuilt on each call. The heading line carries -align, -font and -blod
        /// suffix directives, and the separator lines are 32 dashes.
        /// </summary>
        protected override string OnGetTemplate()
        {
            StringBuilder info = new StringBuilder();
            info.AppendLine("[$外卖订单备注修改$]-align<center>-font<large>-blod<true>");
            info.AppendLine();
            info.AppendLine("#{外卖平台名称}：#{派单序号}");
            info.AppendLine("--------------------------------");
            info.AppendLine("修改备注：#{新备注内容}");
            info.AppendLine("原备注内容：#{原备注内容}");
            info.AppendLine("--------------------------------");
            info.AppendLine("网单号：#{网单号}");
            info.AppendLine("下单时间：#{下单时间}");
            info.AppendLine("打印时间：#{打印时间}");
            return info.ToString();
        }

        /// <summary>
        /// A null property object is ignored. Description is taken from a DataTemp's title; other
        /// models leave it unchanged.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            if (commonProperty == null) return;
            if (model is P.DataTemp)
            {
                var couponModel = model as P.DataTemp;
                commonProperty.Description = couponModel.Title;
            }
            commonProperty.DeviceName = "小票打印机(外卖订单备注修改提醒小票)";
        }
    }
}
