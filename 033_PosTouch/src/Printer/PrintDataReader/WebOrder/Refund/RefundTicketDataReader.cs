/*
 * Prints a refund ticket for a web order, using the template saved for RefundForWebOrder at the
 * configured ticket width. The size lookup both chooses the stored template and is reported to the
 * base reader. When the model is a DataTemp, the description is its title. TableInfo is always
 * cleared.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.P;

namespace PosTouch.Printer.PrintDataReader.WebOrder.Refund
{
    public class RefundTicketDataReader : TagTicketTempDataReader
    {
        private IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.RefundForWebOrder;
        }

        /// <summary>
        /// 58, 80 and 110 map to ticket sizes; any other value gives null.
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
            // The template lookup depends on a known size. With an unrecognised width such as 76,
            // the method returns null without querying.
            var size = OnGetPrinterSize();
            if (size == null) return null;
            var res = userOptionRepository.GetNewTemplate(null,
                PrintTemplateType.RefundForWebOrder, size.Value);
            // A missing stored template gives an empty string rather than null, so the two cases
            // can be told apart.
            return res?.JsonData ?? string.Empty;
        }

        /// <summary>
        /// A null property object returns before any field is set, including TableInfo.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            if (commonProperty == null) return;
            if (model is P.DataTemp)
            {
                var couponModel = model as P.DataTemp;
                commonProperty.Description = couponModel.Title;
            }
            commonProperty.DeviceName = "小票打印机(外卖退单小票)";
            commonProperty.TableInfo = string.Empty;
        }
    }
}
