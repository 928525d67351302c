using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    public partial class AppPrinter
    {
        /// <summary>
        /// Queues a tag-template ticket as the three-argument overload does; <paramref name="printType"/> is the
        /// member recharge receipt's print mode (setting PRINT_CHARGE_TYPE, "1" by default). No part says what its
        /// other values do, so the ticket is queued the same way whatever the mode.
        /// </summary>
        public void AddTagTicketItem(PrintAction action, object template, TagTicketDataReader reader, int printType)
        {
            AddTagTicketItem(action, template, reader);
        }
    }
}
