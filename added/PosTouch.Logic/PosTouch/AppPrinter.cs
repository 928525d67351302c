using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.P;
using PosTouch.Printer.PrintDataReader;
using PrintAction = PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction;

namespace PosTouch
{
    /// <summary>
    /// The till's print hub: one shared instance the screens and services hand their tickets to.
    /// Only the members callers use are here.
    /// </summary>
    public partial class AppPrinter
    {
        private static readonly AppPrinter current = new AppPrinter();

        /// <summary>Label jobs go out one after another, in the order they were handed over.</summary>
        private readonly object tagSync = new object();
        private Task tagQueue = Task.FromResult(0);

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

        /// <summary>
        /// Queues labels for the label printers: each of <paramref name="tagContents"/> is one
        /// label's printer commands (TSPL), sent as it is to the tag printer of the settings
        /// (network, serial or USB, see <see cref="TagPrinter"/>); with driver label printing on
        /// (IsLabelDrivePrint), each of <paramref name="labelDriveContents"/> is drawn on the
        /// driver printer LabelDriveName, a line that names an image of the same label's
        /// <paramref name="images"/> drawn as that image. "#{page}" in a label becomes its place in
        /// the job ("2/3"). The job runs in the background, after the jobs queued before it.
        /// </summary>
        /// <param name="lineUp">the order's queue number, written to the log with the job</param>
        public Task AddTagItem(List<string> tagContents, List<string> labelDriveContents, string lineUp, List<Dictionary<string, Image>> images)
        {
            var tags = (tagContents ?? new List<string>()).ToList();
            var drives = (labelDriveContents ?? new List<string>()).ToList();
            var imageList = (images ?? new List<Dictionary<string, Image>>()).ToList();
            lock (tagSync)
            {
                tagQueue = tagQueue.ContinueWith(t => PrintTags(tags, drives, lineUp, imageList), TaskScheduler.Default);
                return tagQueue;
            }
        }

        private static void PrintTags(List<string> tags, List<string> drives, string lineUp, List<Dictionary<string, Image>> images)
        {
            try
            {
                var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                if (tags.Count > 0)
                {
                    LoggerFactory.GetLogger().InfoAsync("标签打印：" + tags.Count + "张" + (string.IsNullOrEmpty(lineUp) ? "" : "，牌号" + lineUp));
                }
                for (int i = 0; i < tags.Count; i++)
                {
                    var printer = new TagPrinter
                    {
                        IpAddress = settingRepository.GetValue(SystemSettingKey.LabelPrinterIP, ""),
                        DeviceName = settingRepository.GetValue(SystemSettingKey.LabelPrinterUSB, ""),
                        DeviceRegistryKey = settingRepository.GetValue(SystemSettingKey.LabelPrinterRegistryKey, ""),
                        DeviceFullPath = settingRepository.GetValue(SystemSettingKey.LabelPrinterDeviceFullPath, ""),
                        SerialDevicePort = settingRepository.GetValue(SystemSettingKey.LabelPrinterSerialPort, ""),
                        Content = PageNumber(tags[i], i, tags.Count)
                    };
                    printer.DoPrint();
                }

                string driveName = settingRepository.GetValue(SystemSettingKey.LabelDriveName, "");
                if (drives.Count > 0 && settingRepository.EqualsValue(SystemSettingKey.IsLabelDrivePrint, "1") && !string.IsNullOrEmpty(driveName))
                {
                    for (int i = 0; i < drives.Count; i++)
                    {
                        DrivePrint(driveName, PageNumber(drives[i], i, drives.Count), i < images.Count ? images[i] : null, settingRepository);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("标签打印失败：" + ex);
            }
        }

        private static string PageNumber(string content, int index, int count)
        {
            return (content ?? string.Empty).Replace("#{page}", (index + 1) + "/" + count);
        }

        /// <summary>
        /// Draws one label's lines top-down on the driver printer, on a page of the label paper
        /// size (LablePagerSize, default 40*30 mm).
        /// </summary>
        private static void DrivePrint(string printerName, string content, Dictionary<string, Image> images, ISystemSettingRepository settingRepository)
        {
            int width = 40, height = 30;
            var numbers = Regex.Matches(settingRepository.GetValue(SystemSettingKey.LablePagerSize, ""), @"\d+");
            if (numbers.Count >= 2)
            {
                width = Convert.ToInt32(numbers[0].Value);
                height = Convert.ToInt32(numbers[1].Value);
            }
            var lines = content.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            using (var document = new PrintDocument())
            using (var font = new Font("SimSun", 9f))
            {
                document.PrinterSettings.PrinterName = printerName;
                // PaperSize is in hundredths of an inch.
                document.DefaultPageSettings.PaperSize = new PaperSize("Label", (int)(width / 0.254), (int)(height / 0.254));
                document.DefaultPageSettings.Margins = new Margins(5, 5, 5, 5);
                document.PrintPage += (sender, e) =>
                {
                    float y = e.MarginBounds.Top;
                    foreach (var line in lines)
                    {
                        Image image;
                        if (images != null && images.TryGetValue(line, out image) && image != null)
                        {
                            e.Graphics.DrawImage(image, e.MarginBounds.Left, y);
                            y += image.Height;
                        }
                        else
                        {
                            e.Graphics.DrawString(line, font, Brushes.Black, e.MarginBounds.Left, y);
                            y += font.GetHeight(e.Graphics);
                        }
                    }
                };
                document.Print();
            }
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
