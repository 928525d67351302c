/*
 * Prints the takeaway order-receipt ticket from the stored ClientWebOrder template, optionally
 * narrowed by a PrintUseType. The ticket size comes from ClientPrinterSize when that has a value,
 * and otherwise from the saved printer width. HasNewTemplate lets callers check for a usable
 * template before printing. When client print is configured, it defers to the client-side check.
 * For WebOrderReceiveTemp models, the ticket is labelled with the order SN, the title and an item
 * count.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.P;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System.Collections.Generic;

namespace PosTouch.Printer.PrintDataReader.WebOrderReceiveTicket
{
    /// <summary>
    /// 外卖接单打印
    /// </summary>
    public class TagOrderReceiveTicketDataReader : TagTicketTempDataReader
    {
        /// <summary>
        /// Passed on as the use type when the stored template is fetched; null leaves it
        /// unspecified.
        /// </summary>
        public PrintUseType? UseType { get; set; }

        /// <summary>
        /// When client print exists for ClientWebOrder, that check's answer is returned and the
        /// stored option template is not consulted.
        /// </summary>
        public static bool HasNewTemplate(PrintUseType? useType = null)
        {
            if (IsHasClientPrint(PrintTemplateType.ClientWebOrder))
                return IsClientPrintHasNewTemplate(PrintTemplateType.ClientWebOrder, useType);
            return GetNewTemplate(useType) != null;
        }

        private static PrintTemplate GetNewTemplate(PrintUseType? useType)
        {
            var templateSize = GetTemplateSize();
            if (templateSize != null)
            {
                return ObjectsContainer.GetObject<IUserOptionRepository>().GetNewTemplate(null, PrintTemplateType.ClientWebOrder, templateSize.Value, useType);
            }
            return null;
        }

        /// <summary>
        /// ClientPrinterSize takes precedence over the saved option. Without it, 58, 80 and 110 map
        /// to ticket sizes and other widths give null.
        /// </summary>
        private static PrintTemplateSize? GetTemplateSize()
        {
            if (ClientPrinterSize.HasValue)
                return GetPrintTemplateSize(ClientPrinterSize.GetValueOrDefault());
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


        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            return GetTemplateSize();
        }

        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.ClientWebOrder;
        }

        /// <summary>
        /// Returns an empty string when no size is known or no template is stored.
        /// </summary>
        protected override string OnGetTemplate()
        {
            var printTemplate = GetNewTemplate(this.UseType);
            if (printTemplate == null) return string.Empty;
            return printTemplate.JsonData;
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // Models of any other type leave every common property as it was.
            if (model is WebOrderReceiveTemp)
            {
                string content = string.Empty;
                WebOrderReceiveTemp tempModel = model as WebOrderReceiveTemp;
                // For example, 3 order items append " 共3个商品" to the title. A null or empty item
                // list appends nothing.
                if (tempModel.SocketOrderItems?.Count > 0)
                {
                    content = $" 共{tempModel.SocketOrderItems.Count}个商品";
                }
                commonProperty.OrderSN = tempModel.SN;
                commonProperty.Description = tempModel.Title + content;
                commonProperty.DeviceName = "小票打印机(接单小票)";
                commonProperty.TableInfo = string.Empty;
            }
        }
    }
}
