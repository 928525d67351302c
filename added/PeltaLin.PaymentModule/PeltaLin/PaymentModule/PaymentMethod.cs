using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Payment codes by name, for the module's views (icons, special handling per method). The values are
    /// the payment codes of Implementations.PaymentCodes: the "Long" wallets are the codes the POS scans
    /// (ThirdPayPosScanCode), the "Short" ones the codes the customer scans (ThirdPayCustomerScanCode).
    /// Written from its callers (RefundViewModel, PaymentMethodsWithKeyboardView3).
    /// </summary>
    public enum PaymentMethod
    {
        CashPayment = PaymentCodes.Cash,
        StoredValueCardPayment = PaymentCodes.StoreValueCard,
        ShoppingCardPayment = PaymentCodes.ShoppingCard,
        ShoppingCard = PaymentCodes.ShoppingCard,
        PrepaidCardPayment = PaymentCodes.PrepaidCard,
        PrepaidCard = PaymentCodes.PrepaidCard,
        AlipayWalletLong = PaymentCodes.ThirdPayPosScanCode_Alipay,
        UnionWalletLong = PaymentCodes.ThirdPayPosScanCode_WeChat,
        AlipayWalletShort = PaymentCodes.ThirdPayCustomerScanCode_Alipay,
        UnionWalletShort = PaymentCodes.ThirdPayCustomerScanCode_WeChat,
    }
}
