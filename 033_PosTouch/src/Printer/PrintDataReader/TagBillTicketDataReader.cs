/*
 * Supplies the table-hold ticket: it describes the task from a BillTemp, picks the saved Bill
 * template for the current paper size, and prepends a heading for refund tickets. The paper size
 * comes from the connected client printer when its size is known, otherwise from the stored ticket
 * printer option. HasNewTemplate lets callers check beforehand whether such a template exists.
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
    /// 压桌单小票数据提供者
    /// </summary>
    public class TagBillTicketDataReader : TagTicketTempDataReader
    {
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // Models that are not BillTemp leave commonProperty untouched. Example: Title "T1"
            // with 3 bill items gives the description "T1 共3个商品"; with a null or empty item list
            // only the title is used.
            if (model is BillTemp)
            {
                string itemTip = string.Empty;
                var temp = model as BillTemp;
                if (temp.BillItems?.Count > 0)
                {
                    itemTip = string.Concat(" 共", temp.BillItems.Count, "个商品");
                }
                commonProperty.OrderSN = temp.LineUp;
                commonProperty.Description = temp.Title + itemTip;
                commonProperty.DeviceName = "小票打印机(压桌单)";
                commonProperty.TableInfo = string.Empty;
            }
        }
        public static bool HasNewTemplate
        {
            get
            {
                // With a client printer, the answer comes from the client-side template check
                // rather than the local repository.
                if (IsHasClientPrint(PrintTemplateType.Bill))
                {
                    return IsClientPrintHasNewTemplate(PrintTemplateType.Bill, null);
                }
                return GetNewTemplate() != null;
            }
        }
        private static PrintTemplate GetNewTemplate()
        {
            // An unresolved size falls back to Ticket80, so a template lookup still happens.
            PrintTemplateSize? printTemplateSize = GetTemplateSize() ?? PrintTemplateSize.Ticket80;
            if (printTemplateSize != null)
            {
                return ObjectsContainer.GetObject<IUserOptionRepository>().GetNewTemplate(null, PrintTemplateType.Bill, printTemplateSize.Value);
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
                var userOption = ObjectsContainer.GetObject<IUserOptionRepository>().GetInDB();
                // A missing option row yields null; so do widths other than 58, 80 and 110 below.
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
                // No saved template gives an empty template string; otherwise the stored JSON is
                // returned as the template text.
                return string.Empty;
            }
            return printTemplate.JsonData;
        }

        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            // Unlike GetNewTemplate, this can return null, since it skips the Ticket80 fallback.
            return GetTemplateSize();
        }

        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.Bill;
        }

        protected override void OnCheckTemplate(object model, ref string template)
        {
            // The refund heading is added after the base check, so it lands in front of whatever
            // template the base left.
            base.OnCheckTemplate(model, ref template);
            if (model is BillTemp tempObj && tempObj.IsRefund)
            {
                template = $"[$退菜单$]-align<center>-font<large>{Environment.NewLine}{template}";
            }
        }
    }
}
