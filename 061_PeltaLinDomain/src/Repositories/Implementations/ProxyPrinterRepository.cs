/*
 * Builds print adapter settings from fixed defaults plus the network printers stored in
 * userPrinterSetting. Each stored row with a non-empty address becomes one network printer entry.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProxyPrinterRepository : IPrintSettingsConfiguration
    {
        public PrintAdapterSettings GetSettings(PrintAdapterType printAdapterType, PrintAction printAction)
        {
            // These defaults are returned unchanged, with an empty printer list, when no printer
            // rows are found or reading them fails.
            PrintAdapterSettings printAdapterSettings = new PrintAdapterSettings
            {
                AutoOpenCashBox = false,//默认设置
                NetPrinters = new List<NetPrinterAddress>(),//默认初始化
                PrinterType = PrinterType.Ticket,//默认初始化
                Beep = true//默认为蜂鸣输出
            };

            var printerSettingFromDbs = GetUserPrinterSettings();
            if (printerSettingFromDbs.Any())
            {
                foreach (var deviceSetting in printerSettingFromDbs)
                {
                    TicketPrinterDevice type = TicketPrinterDevice.EPSON;
                    // 0 maps to EPSON, 2 to STAR and 3 to SNBC. Any other value, such as 1, keeps
                    // the EPSON default set just above.
                    switch (deviceSetting.DeviceType)
                    {
                        case 0:
                            type = TicketPrinterDevice.EPSON;
                            break;

                        case 2:
                            type = TicketPrinterDevice.STAR;
                            break;

                        case 3:
                            type = TicketPrinterDevice.SNBC;
                            break;
                    }
                    // Every printer gets the stored address and port 9100; the port is not read
                    // from the database.
                    printAdapterSettings.NetPrinters.Add(new NetPrinterAddress()
                    {
                        Address = deviceSetting.Address,
                        DeviceType = type,
                        Port = 9100
                    });
                }
            }
            return printAdapterSettings;
        }

        /// <summary>
        /// 获取所有已设定的打印设备
        /// </summary>
        /// <returns></returns>
        private List<UserPrinter> GetUserPrinterSettings()
        {
            List<UserPrinter> printerSettings = new List<UserPrinter>();
            // ifnull turns a null address into '', so both null and empty addresses are excluded.
            string query = "SELECT * FROM userPrinterSetting " +
                           "WHERE ifnull(address, '') <> ''";
            try
            {
                DataTable dt;
                using (var thread = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.Default))
                    dt = thread.GetDataTable(query);
                printerSettings = dt.ToObjects<UserPrinter>().ToList();
            }
            catch (Exception exception)
            {
                // Logged and swallowed, and the caller then receives the empty list created above.
                LoggerFactory.GetLogger().ErrorAsync("获取所有已设定的打印设备时出错：" + exception.ToString());
            }
            return printerSettings;
        }
    }
}
