/*
 * Supplies the pre-settlement ticket: it describes the task from a PreOrderTemp and returns the
 * saved PreOrder template for the current paper size as the template text. The size comes from the
 * connected client printer when its size is known, otherwise from the stored ticket printer
 * option. HasNewTemplate lets callers check beforehand whether a template exists.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.P;
using System;
using System.Linq;

namespace PosTouch.Printer.PrintDataReader
{
    /// <summary>
    /// 预结单小票信息
    /// </summary>
    public class TagPreOrderTicketDataReader : TagTicketTempDataReader
    {
        /// <summary>
        /// 初始化通用属性信息
        /// </summary>
        /// <param name="commonProperty"></param>
        /// <param name="model"></param>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // Other model types leave commonProperty unchanged. Example: Title "A8" with 2 items
            // gives "A8 共2个商品"; with a null or empty item list only the title is used.
            if (model is PreOrderTemp)
            {
                string itemTip = string.Empty;
                var temp = model as PreOrderTemp;
                if (temp.PreOrderItems?.Count > 0)
                {
                    itemTip = string.Concat(" 共", temp.PreOrderItems.Count, "个商品");
                }
                commonProperty.OrderSN = temp.LineUp;
                commonProperty.Description = temp.Title + itemTip;
                commonProperty.DeviceName = "小票打印机(预结单)";
                commonProperty.TableInfo = string.Empty;
            }
        }
        public static bool HasNewTemplate
        {
            get
            {
                // With a client printer, the client-side check decides; otherwise a locally stored
                // template must exist.
                if (IsHasClientPrint(PrintTemplateType.PreOrder))
                {
                    return IsClientPrintHasNewTemplate(PrintTemplateType.PreOrder, null);
                }
                return GetNewTemplate() != null;
            }
        }
        private static PrintTemplate GetNewTemplate()
        {
            // A null size falls back to Ticket80, so the repository is always asked for a
            // template.
            PrintTemplateSize? printTemplateSize = GetTemplateSize() ?? PrintTemplateSize.Ticket80;
            if (printTemplateSize != null)
            {
                return ObjectsContainer.GetObject<IUserOptionRepository>().GetNewTemplate(null, PrintTemplateType.PreOrder, printTemplateSize.Value);
            }
            return null;
        }

        private static PrintTemplateSize? GetTemplateSize()
        {
            if (ClientPrinterSize.HasValue)
            {
                return GetPrintTemplateSize(ClientPrinterSize.Value);
            }
            else
            {
                 var userOption= ObjectsContainer.GetObject<IUserOptionRepository>().GetInDB();
                // No stored option gives null, as do widths other than 58, 80 and 110 below.
                if (userOption == null)
                {
                    return null;
                }
                switch (userOption.SelectedTicketPrinterTemplate)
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
        }
        protected override string OnGetTemplate()
        {
            var printTemplate = GetNewTemplate();
            if (printTemplate == null)
            {
                // An empty string when no PreOrder template is saved; otherwise the template's
                // JSON text.
                return string.Empty;
            }
            return printTemplate.JsonData;
        }

        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            // May return null where GetNewTemplate would use Ticket80.
            return GetTemplateSize();
        }

        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.PreOrder;
        }
    }
}
