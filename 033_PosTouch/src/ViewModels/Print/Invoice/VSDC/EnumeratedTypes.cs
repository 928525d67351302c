/*
 * Enumerations for VSDC invoice printing: how a sale was paid, what kind of invoice is printed,
 * and whether the transaction is a sale or a refund.
 */
namespace PosTouch.ViewModels.Print.Invoice.VSDC
{
    public enum PaymentType
    {
        Other,
        Cash,
        Card,  // "Credit card"
        Check,  // "Cheque"
        WireTransfer,
        Voucher,
        MobileMoney
    }

    public enum InvoiceType
    {
        Normal,  // “Normal sales”
        ProForma,  // “Pro-Forma”
        Copy,   // “Copy invoice”
        Training
    }

    public enum TransactionType
    {
        Sale,
        Refund
    }
}
