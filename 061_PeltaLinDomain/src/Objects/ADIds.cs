/*
 * Advertisement slot ids: None is zero and every other slot has an explicit value.
 */
namespace PeltaLin.Domain.Objects {
    public enum ADIds {
        None,
        PaymentAD1 = 10005,
        PaymentAD2 = 10001,
        PaymentAD3 = 10004,
        FreshAIAD = 10003
    }
}
