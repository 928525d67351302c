/*
 * Supplies the paper size, template JSON and device label for enterprise order tickets, and a
 * subclass switches to the refund template. The size comes from the user option's selected ticket
 * template value. OnGetTemplate combines that size with the type from the virtual GetTemplateType
 * to fetch the template from the user option repository.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PosTouch.Printer.PrintDataReader.EnterpriseProductTicket
{
    /// <summary>
    /// 大客户订单流水打印小票
    /// </summary>
    public class EnterpriseProductTicketReader : TagTicketDataReader
    {
        #region 重写
        protected static PrintTemplateSize GlobalGetPrinterSize()
        {
            IUserOptionRepository resposistory = ObjectsContainer.GetObject<IUserOptionRepository>();
            UserOption model = resposistory.GetInDB();
            int printerSize = model.SelectedTicketPrinterTemplate;
            // The stored value is compared as a width: 58, 80 and 110 select their sizes, and any
            // other value, including 0, falls back to Ticket80.
            switch (printerSize)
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

        protected static PrintTemplate GlobalGetTemplate(PrintTemplateType templateType)
        {
            IUserOptionRepository resposistory = ObjectsContainer.GetObject<IUserOptionRepository>();
            PrintTemplateSize templatesize = EnterpriseProductTicketReader.GlobalGetPrinterSize();
            return resposistory.GetNewTemplate(null, templateType, templatesize);
        }

        protected virtual PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.EnterpriseTicket;
        }

        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            return EnterpriseProductTicketReader.GlobalGetPrinterSize();
        }

        protected override string OnGetTemplate()
        {
            // Because this call is virtual, EnterpriseProductRefundTicketReader gets the refund
            // template by overriding only GetTemplateType.
            PrintTemplateType type = this.GetTemplateType();
            PrintTemplate ticket = EnterpriseProductTicketReader.GlobalGetTemplate(type);
            // Returns null when the repository finds no template for this type and size.
            return ticket?.JsonData;
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // The model is not read, so every enterprise ticket gets the same fixed device name
            // and an empty table field.
            commonProperty.DeviceName = "小票打印机(大客户订单)";
            commonProperty.TableInfo = string.Empty;
        }
        #endregion
    }

    /// <summary>
    /// 大客户订单流水打印退货小票
    /// </summary>
    public class EnterpriseProductRefundTicketReader : EnterpriseProductTicketReader
    {
        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.EnterpriseRefundTicket;
        }
    }
}
