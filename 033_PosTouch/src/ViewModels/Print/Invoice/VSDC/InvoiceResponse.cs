/*
 * Holds, as public fields, the JSON reply that ExecuteUploadRequest deserialises after an invoice
 * is signed. It includes counters, the total, a hash, verification data and the tax items.
 */
using System.Collections.Generic;

namespace PosTouch.ViewModels.Print.Invoice.VSDC
{
    public class InvoiceResponse
    {
        public string RequestedBy;
        public string DT;
        public string InvoiceCounterExtension;
        /// <summary>
        /// Holds one entry per tax group on the invoice, each with its own label, rate, category
        /// name and summed amount.
        /// </summary>
        public List<TaxItem> TaxItems;
        public string VerificationUrl;
        public string VerificationQRCode;
        public string Journal;
        public string Messages;
        public string SignedBy;
        public string ID;
        public string S;
        public int TotalCounter;
        public int TransactionTypeCounter;
        public double TotalAmount;
        public string Hash;
        public string BusinessName;
        public string LocationName;
        public string TIN;
        public string Address;
        public string District;
        public string MRC;
        public string IC;
        public string IN;
    }

    public class TaxItem
    {
        public string Label;
        // Total amount of all items that belong to this tax group.Includes all commas and decimal points.
        public double Amount;
        public double Rate;
        public string CategoryName;
    }

}
