using System;
using System.Collections.Generic;
using System.Drawing;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using PosTouch.P;
using PosTouch.Printer.PrintDataReader;
using PrintAction = PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction;

namespace PosTouch
{
    /// <summary>
    /// The queue side of the print hub: ticket templates (receipts, bills, slips) handed to the
    /// device framework's print service, KDS notices, and the start and stop of printing the host
    /// service calls (Do...Print when a print service starts, ExitThread when the service stops).
    /// A template is laid out while it is queued, so its caller may clear it right after.
    /// </summary>
    public partial class AppPrinter
    {
        private static volatile bool exited;
        private volatile bool ticketPrintStarted;
        private volatile bool kitchenPrintStarted;
        private volatile bool tagPrintStarted;

        /// <summary>Whether ticket printing was started (DoTicketPrint) and not stopped since.</summary>
        public bool IsTicketPrintStarted => ticketPrintStarted && !exited;

        /// <summary>Whether kitchen printing was started (N_DoKitchenTicketPrint) and not stopped since.</summary>
        public bool IsKitchenPrintStarted => kitchenPrintStarted && !exited;

        /// <summary>Whether label printing was started (DoTagPrint) and not stopped since.</summary>
        public bool IsTagPrintStarted => tagPrintStarted && !exited;

        /// <summary>
        /// Whether a label printer is set in the settings (its network address, USB device, device
        /// path or serial port), as the tag printer reaches it.
        /// </summary>
        public static bool IsLabelPrinter
        {
            get
            {
                var settings = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                if (settings == null)
                {
                    return false;
                }
                return !string.IsNullOrEmpty(settings.GetValue(SystemSettingKey.LabelPrinterIP, ""))
                    || !string.IsNullOrEmpty(settings.GetValue(SystemSettingKey.LabelPrinterUSB, ""))
                    || !string.IsNullOrEmpty(settings.GetValue(SystemSettingKey.LabelPrinterDeviceFullPath, ""))
                    || !string.IsNullOrEmpty(settings.GetValue(SystemSettingKey.LabelPrinterSerialPort, ""));
            }
        }

        /// <summary>
        /// Starts ticket printing: the ticket printers of the settings are looked up; with
        /// <paramref name="needRemind"/> a missing ticket printer is shown to the user, else logged.
        /// </summary>
        public void DoTicketPrint(bool needRemind = true)
        {
            exited = false;
            ticketPrintStarted = true;
            CheckPrinters(PrintAction.Ticket, "小票打印机", needRemind);
        }

        /// <summary>
        /// Starts kitchen printing: the cached kitchen printers are read again from the settings and
        /// looked up; with <paramref name="needRemind"/> a missing one is shown, else logged.
        /// </summary>
        public void N_DoKitchenTicketPrint(bool needRemind = true)
        {
            exited = false;
            kitchenPrintStarted = true;
            ProductPrinterManager.ClearUserPrinterCache(true);
            CheckPrinters(PrintAction.KitchenTicket, "厨房打印机", needRemind);
        }

        /// <summary>
        /// Starts label printing: the label printers of the settings are looked up; with
        /// <paramref name="needRemind"/> a missing one is shown, else logged.
        /// </summary>
        public void DoTagPrint(bool needRemind = true)
        {
            exited = false;
            tagPrintStarted = true;
            CheckPrinters(PrintAction.Label, "标签打印机", needRemind);
        }

        /// <summary>
        /// Stops printing when the program ends: started printing is marked stopped and tickets,
        /// labels and KDS notices handed over afterwards are refused (logged), so nothing new is
        /// sent while the program closes. Tasks already queued finish.
        /// </summary>
        public static void ExitThread()
        {
            exited = true;
            current.ticketPrintStarted = false;
            current.kitchenPrintStarted = false;
            current.tagPrintStarted = false;
            LoggerFactory.GetLogger().Info("打印线程退出");
        }

        /// <summary>
        /// Sends a notice to a kitchen display (KDS) at <paramref name="address"/> through the
        /// print service (port 9100), with the order details in <paramref name="properties"/>.
        /// </summary>
        public static void AddKdsTask(CommonProperty properties, string address, string content)
        {
            if (exited)
            {
                LoggerFactory.GetLogger().Info("打印已退出，KDS通知未发送：" + address);
                return;
            }
            PrintServiceFactory.Create().AddKdsTask(new KdsTask(properties, address, content));
        }

        /// <summary>
        /// Queues a slip (recharge, stock, pass-card and the like) for the ticket printer: the
        /// template is laid out with its own text template and <paramref name="title"/> as its
        /// header, printed <paramref name="printCount"/> times (at least once); with
        /// <paramref name="isOpenBox"/> the cash drawer opens.
        /// </summary>
        public int AddTicketItem(string title, BaseTemp temp, bool isOpenBox = false, string lineUp = "", string tableNo = "",
            List<Dictionary<string, Image>> images = null, int printCount = 1, bool printTitle = true, string remark = "",
            bool isRetryPrint = false, bool isDrivePrint = false, string driveName = "", Action<bool> callback = null)
        {
            int count = AddTemplate(title, temp, isOpenBox, printCount <= 0 ? 1 : printCount, printTitle, isRetryPrint, false);
            callback?.Invoke(count > 0);
            return count;
        }

        /// <summary>
        /// The slip form the payment screens use: <paramref name="printCount"/> copies (at least
        /// one); <paramref name="isRetryPrint"/> marks a reprint.
        /// </summary>
        public int AddTicketItem(string title, BaseTemp temp, bool isOpenBox, int printCount, bool isRetryPrint, string lineUp)
        {
            return AddTemplate(title, temp, isOpenBox, printCount <= 0 ? 1 : printCount, true, isRetryPrint, false);
        }

        /// <summary>
        /// Queues a sales receipt for the ticket printer: as AddTicketItem, but with no count given
        /// (0) the receipt is printed as many times as the till's ticket print number setting
        /// (TicketPrintNum) says.
        /// </summary>
        public int AddCashierTicketItem(string title, BaseTemp temp, bool isOpenBox = false, string lineUp = "", string tableNo = "",
            List<Dictionary<string, Image>> images = null, int printCount = 0, bool printTitle = true, string remark = "",
            bool isRetryPrint = false)
        {
            if (printCount <= 0)
            {
                var settings = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                int number;
                printCount = settings != null && int.TryParse(settings.GetValue(SystemSettingKey.TicketPrintNum, "1"), out number) && number > 0 ? number : 1;
            }
            return AddTemplate(title, temp, isOpenBox, printCount, printTitle, isRetryPrint, true);
        }

        private int AddTemplate(string title, BaseTemp temp, bool isOpenBox, int printCount, bool printTitle, bool isRetryPrint, bool isCashierTicket)
        {
            if (temp == null)
            {
                throw new ArgumentNullException(nameof(temp));
            }
            if (exited)
            {
                LoggerFactory.GetLogger().Info("打印已退出，小票未打印：" + title);
                return 0;
            }
            if (printTitle && !string.IsNullOrEmpty(title))
            {
                temp.Title = title;
            }
            if (isRetryPrint)
            {
                temp.IsRetryPrint = true;
            }
            // a sales receipt goes to the ticket printers (TicketTemp's own action, AfterNotifyOrderSucceed, names when it prints, and no printer serves it)
            var action = isCashierTicket || temp.DefaultPrintAction == PrintAction.None ? PrintAction.Ticket : temp.DefaultPrintAction;
            string typeName = string.IsNullOrEmpty(title) ? (isCashierTicket ? "收银小票" : temp.GetType().Name) : title;
            var service = PrintServiceFactory.Create();
            int count = service.AddPrintTask(action, temp, printCount, new CustomTempDataReader(typeName, temp.GetCurrentContext()));
            if (isOpenBox)
            {
                service.OpenCashBox();
            }
            return count;
        }

        private static void CheckPrinters(PrintAction action, string name, bool needRemind)
        {
            try
            {
                var adapters = PrintServiceFactory.Create().PrecheckPrinterAdapter(action);
                if (adapters == null || adapters.Count == 0)
                {
                    string message = "未设置" + name;
                    if (needRemind)
                    {
                        AppMessageBox.Show(message);
                    }
                    else
                    {
                        LoggerFactory.GetLogger().Info(message);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("检查" + name + "失败", ex);
            }
        }
    }
}
