/*
 * Lists the stored configurations of USB print devices.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IUsbPrintDevicesConfigRepository
    {
        IEnumerable<UsbPrintDevicesConfig> GetUsbPrintDevicesConfigs();
    }
}
