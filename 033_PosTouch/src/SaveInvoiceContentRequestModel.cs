/*
 * Request body for saving invoice content. It carries the owner's account and password plus one
 * invoice with its line items, each with name, code, price, quantity and rate.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class SaveInvoiceContentRequestModel : BaseApiModel
    {
        public SaveInvoiceContentRequestModel()
        {

        }
        /// <summary>
        /// Copies the credentials onto the inherited fields directly rather than passing the owner
        /// to a base constructor.
        /// </summary>
        public SaveInvoiceContentRequestModel(Owner user)
        {
            this.account = user.Account;
            this.password = user.Password;
        }

        public InvoiceContent invoiceContent { get; set; }
    }

    [Serializable]
    class InvoiceContent
    {
        public int id { get; set; }
        public int userId { get; set; }
        public long uid { get; set; }
        public DateTime createDateTime { get; set; }
        /// <summary>
        /// Each item is priced per unit with its own quantity and invoice rate.
        /// </summary>
        public IList<InvoiceItem> items { get; set; }
    }

    [Serializable]
    class InvoiceItem
    {
        public string itemName { get; set; }
        public string prodcutCode { get; set; }
        public decimal price { get; set; }
        public decimal quantity { get; set; }
        public decimal invoiceRate { get; set; }
    }
}
