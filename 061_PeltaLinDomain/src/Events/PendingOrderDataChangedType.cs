/*
 * Kinds of change to pending order data, defaulting to zero.
 */
namespace PeltaLin.Domain.Events {
    public enum PendingOrderDataChangedType {
        Default,
        Refresh,
        Close,
    }
}
