/*
 * Operations on the temporary ticket, from getting and setting it to refreshing its display.
 */
namespace PeltaLin.Domain.Events {
    public enum TemporaryTicketOperateEnum {
        GetTemporaryTicket,
        SetTemporaryTicket,
        SetTemporaryTicketForBar,
        RefreshTemporaryTicketDisplay,
        SetTemporaryTicketForDisplayPart,
        CanChoice,
    }
}
