/*
 * Lists the payment module's event actions, where Default is the zero value.
 */
namespace PeltaLin.Domain.Events {
    public enum PaymentModuleEventAction {
        Default,
        PrintPreOrder,
        DiscountRecommended
    }
}
