using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.P;
using PosTouch.Printer.PrintDataReader;

namespace PosTouch
{
    /// <summary>
    /// The till's print hub: one shared instance the screens and services hand their tickets to.
    /// Only the members callers use are here.
    /// </summary>
    public class AppPrinter
    {
        private static readonly AppPrinter current = new AppPrinter();

        private AppPrinter()
        {
        }

        /// <summary>The shared printer the templates print through.</summary>
        public static AppPrinter getAppPrinter()
        {
            return current;
        }

        /// <summary>
        /// Queues a tag-template ticket: the device framework's print service lays out
        /// <paramref name="template"/> with the reader's template and sends it to the printers the
        /// reader picks for <paramref name="action"/>.
        /// </summary>
        public void AddTagTicketItem(PrintAction action, object template, TagTicketDataReader reader)
        {
            PrintServiceFactory.Create().AddPrintTask(action, template, reader);
        }

        /// <summary>The order type the kitchen printers' rules are set for: 0 a store order, 1 an online order.</summary>
        public static int GetOrderType(SocketOrder socketOrder)
        {
            return socketOrder == null ? 0 : 1;
        }

        /// <summary>
        /// Whether the kitchen printer prints the dish of this order: the printer serves the order's
        /// area (RestaurantArea lists area uids; empty serves all), the dish's category, when it names
        /// this printer, allows it now (its work periods), and the printer has rules for the order type
        /// (OrderPrintTypeRule, a JSON list of KitchenPrintRuleItem; none set prints one ticket per order).
        /// rules are the printer's rules for the order type.
        /// </summary>
        public static bool CheckPrinterEnable(UserPrinter printer, int orderType, string areaUid, out List<KitchenPrintRuleItem> rules,
            IEnumerable<PrinterSettingForKitchen> categoryPrinterSettings, bool isStoreOrder, bool isCallUp, bool isSelfServiceOrder)
        {
            rules = new List<KitchenPrintRuleItem>();
            if (printer == null)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(printer.RestaurantArea) && !string.IsNullOrEmpty(areaUid) && areaUid != "0"
                && !printer.RestaurantArea.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Contains(areaUid))
            {
                return false;
            }
            var setting = categoryPrinterSettings?.FirstOrDefault(o => o.PrinterUid == printer.UId);
            if (setting != null && setting.WorkPeriods != null && setting.WorkPeriods.Count > 0 && !setting.WorkPeriods.Any(InPeriod))
            {
                return false;
            }
            List<KitchenPrintRuleItem> printerRules = null;
            if (!string.IsNullOrEmpty(printer.OrderPrintTypeRule))
            {
                try
                {
                    printerRules = JsonConvert.DeserializeObject<List<KitchenPrintRuleItem>>(printer.OrderPrintTypeRule);
                }
                catch (JsonException)
                {
                    printerRules = null;
                }
            }
            if (printerRules == null || printerRules.Count == 0)
            {
                rules.Add(new KitchenPrintRuleItem { OrderType = orderType, PrintType = 0, PrintQuantity = 1 });
                return true;
            }
            rules.AddRange(printerRules.Where(o => o.OrderType == orderType));
            return rules.Count > 0;
        }

        /// <summary>Whether the store has a total kitchen printer (the one printing the whole order) for the order type.</summary>
        public static bool CheckTotalPrinterEnable(int orderType, bool isStoreOrder)
        {
            return ProductPrinterManager.IsExistsKitchenTicket
                && (PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IUserPrinterRepository>(false)?.GetAll().Any(o => o.IsKitchenTotalPrinter) ?? false);
        }

        private static bool InPeriod(PrinterSettingTimeForKitchen period)
        {
            TimeSpan start, end;
            if (!TimeSpan.TryParse(period.StartTime, out start) || !TimeSpan.TryParse(period.EndTime, out end))
            {
                return true;
            }
            var now = DateTime.Now.TimeOfDay;
            return start <= end ? now >= start && now <= end : now >= start || now <= end;
        }
    }
}
