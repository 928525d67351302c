using System.Collections.Generic;

namespace PosTouch.ViewModels.Print.Invoice.VSDC
{
    /// <summary>
    /// The invoice the tax authority's VSDC service signs (VSDCApiProxy.ExecuteUploadRequest): the
    /// kind of invoice and transaction, how it was paid and its items (the types beside it).
    /// </summary>
    public class InvoiceRequest
    {
        public InvoiceType InvoiceType { get; set; }

        public TransactionType TransactionType { get; set; }

        public PaymentType PaymentType { get; set; }

        public List<Item> Items { get; set; }
    }
}
