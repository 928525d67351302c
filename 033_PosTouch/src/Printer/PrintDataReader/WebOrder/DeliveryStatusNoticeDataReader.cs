/*
 * Prints a notice when a takeaway delivery's status changes. The three-line template shows the
 * platform, the dispatch number, the status text and the delivery remark, with no separators.
 * WeiDian_DeliveryStatusChange is the template type the base class uses to convert the source.
 * Unlike the sibling readers, the repository is fetched fresh on each size lookup.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System.Text;

namespace PosTouch.Printer.PrintDataReader.WebOrder
{
    public class DeliveryStatusNoticeDataReader : TagTicketTempDataReader
    {
        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.WeiDian_DeliveryStatusChange;
        }

        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            // Resolved from ObjectsContainer on every call. 58, 80 or 110 pick a ticket size;
            // anything else returns null.
            switch (ObjectsContainer.GetObject<IUserOptionRepository>().Get().SelectedTicketPrinterTemplate)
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
            // The -font and -blod suffixes follow each placeholder separately, so the platform
            // name and the dispatch number are each styled large and bold.
            info.AppendLine("[$外卖平台：$]-font<large>-blod<true>#{外卖平台}-font<large>-blod<true>  #{派单序号}-font<large>-blod<true>");
            info.AppendLine("#{状态描述}-font<middle>-blod<true>");
            info.AppendLine("#{配送备注}-font<middle>");
            return info.ToString();
        }

        /// <summary>
        /// Description comes from a DataTemp title when present; a null property object is skipped.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            if (commonProperty == null) return;
            if (model is P.DataTemp)
            {
                var couponModel = model as P.DataTemp;
                commonProperty.Description = couponModel.Title;
            }
            commonProperty.DeviceName = "小票打印机(外卖配送状态变更通知小票)";
        }
    }
}
