/*
 * Picks the print action for kitchen tickets from a system setting that says whether kitchen
 * printing uses the ticket print device.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PosTouch.P
{
    internal partial class KitchenTicketController
    {
        public bool IsKitchenPrintUseTicketPrintDevice
        {
            get
            {
                var systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                var value = systemSettingRepo.GetValue(SystemSettingKey.IsKitchenPrintUseTicketPrintDevice, "0");
                // Only the exact string "1" counts as enabled; any other value, including the "0"
                // passed as default, yields false.
                return value == "1";
            }
        }
        public PrintAction KitchenTicketPrintAction
        {
            get
            {
                // Setting off gives KitchenTicket; setting on gives the generic Print action.
                if (!IsKitchenPrintUseTicketPrintDevice)
                {
                    return PrintAction.KitchenTicket;
                }
                return PrintAction.Print;
            }
        }
    }
}
