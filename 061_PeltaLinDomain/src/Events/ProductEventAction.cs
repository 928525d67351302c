/*
 * Product event actions: Default is zero and DoSellOff is one.
 */
namespace PeltaLin.Domain.Events {
    public enum ProductEventAction {
        Default,
        DoSellOff
    }
}
