/*
 * Event arguments carrying the uid of a selected product attribute, which is set once in the
 * constructor.
 */
using System;

namespace PeltaLin.ShoppingcartModule.ProductAttributeEditor.Models
{
    public class ProductAttributeSelectedEventArgs : EventArgs
    {
        public ProductAttributeSelectedEventArgs(long productAttributeUid)
        {
            ProductAttributeUid = productAttributeUid;
        }

        public long ProductAttributeUid { get; private set; }
    }
}
