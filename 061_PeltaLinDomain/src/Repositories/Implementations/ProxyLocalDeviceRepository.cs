/*
 * Looks up the locally configured device of a given type in the LocalDevice table and maps the
 * first matching row to a LocalDevice.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using LocalDevice = PeltaLin.POSExternalDeviceServiceFramework.Printer.LocalDevice;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProxyLocalDeviceRepository : ILocalDevice
    {
        public LocalDevice GetDeviceByDeviceType(int deviceType)
        {
            LocalDevice localDevice = null;
            string sql = "SELECT * FROM LocalDevice where DeviceType = @DeviceType";
            try
            {
                DataTable dt;
                using (var thread = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.Default))
                    dt = thread.GetDataTable(sql, new SQLiteParameter("@DeviceType", deviceType));
                // Maps only the first row, matching column names regardless of case, even if
                // several devices share the type.
                localDevice = dt.FirstOrDefault<LocalDevice>(isIngoreCase: true);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so a failed query looks the same to the caller
                // as no matching device: null.
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return localDevice;
        }
    }
}
