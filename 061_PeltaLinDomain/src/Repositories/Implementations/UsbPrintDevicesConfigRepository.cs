/*
 * Loads every USB print device configuration row and maps each one to a UsbPrintDevicesConfig. The
 * method starts with an empty list and keeps it if the query or the mapping throws, so callers get
 * an empty sequence on failure. If ToObjects itself returns null, that null is returned.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class UsbPrintDevicesConfigRepository : IUsbPrintDevicesConfigRepository
    {
        public IEnumerable<UsbPrintDevicesConfig> GetUsbPrintDevicesConfigs()
        {
            IEnumerable<UsbPrintDevicesConfig> uPrintDevicesConfig = new List<UsbPrintDevicesConfig>();
            string sql = @"SELECT * FROM usbprintdevicesconfig";
            try
            {
                System.Data.DataTable dataSource;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dataSource = conn.GetDataTable(sql);
                }
                uPrintDevicesConfig = dataSource.ToObjects<UsbPrintDevicesConfig>();
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取所有UsbPrintDevicesConfig时出错：" + ex.ToString());
            }

            return uPrintDevicesConfig;
        }
    }
}
