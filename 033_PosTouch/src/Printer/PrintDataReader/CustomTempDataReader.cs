/*
 * Prints a template string supplied by the caller as a ticket. The template and a type name are
 * fixed at construction. The ticket width comes from the saved user option, and the type name
 * labels the device.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PosTouch.Printer.PrintDataReader
{
    public class CustomTempDataReader : TagTicketDataReader
    {
        private string typeName;
        private string template;

        public CustomTempDataReader(string typeName, string template)
        {
            this.typeName = typeName;
            this.template = template;
        }

        /// <summary>
        /// A stored width of 58, 80 or 110 maps to the matching ticket size; any other value, such
        /// as 76, gives null. The option is read through GetInDB, not Get.
        /// </summary>
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            switch (ObjectsContainer.GetObject<IUserOptionRepository>().GetInDB().SelectedTicketPrinterTemplate)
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
            return template;
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            commonProperty.Description = string.Empty;
            // For example, typeName "A" yields the device name "小票打印机(A)". Description and
            // TableInfo are cleared to empty strings.
            commonProperty.DeviceName = $"小票打印机({typeName})";
            commonProperty.TableInfo = string.Empty;
        }
    }
}
