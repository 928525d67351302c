/*
 * Declares user printer reads and updates: address and device type by printer uid, cross-store KDS
 * settings per printer, and a device type update that takes no printer uid.
 */
namespace PeltaLin.Domain.Repositories
{
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;

    public interface IUserPrinterRepository
    {
        List<UserPrinter> GetAll(bool isAvailable = false);
        bool Update(long printerUId, string address, int deviceType);
        bool UpdateUserPrinterCrossStorePrint(long printerUId, CrossStoreKdsSetting crossStoreKdsSetting);
        bool UpdateDeviceType(int deviceType);
    }
}
