/*
 * Serializable line of a product request: the owning request id, product, quantity, supplier,
 * unit, prices and free-text extras. Values are stored as given, with no validation or derived
 * totals. `Name`, `Barcode` and `Category` are internal, so only this assembly can read or set
 * them.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    public class ProductRequestItem
    {
        /// <summary>
        /// Links the item to its request header by id; nothing here checks that the header exists.
        /// </summary>
        private long productRequestId;
        private long productUId;
        /// <summary>
        /// Decimal, so fractional quantities are allowed, unlike the whole-number total on the
        /// header.
        /// </summary>
        private decimal quantity;
        private long supplierUId;
        private string name;
        private decimal price;
        private decimal sellPrice;
        private string barcode;
        private string category;

        public ProductRequestItem()
        {
        }

        public long ProductRequestId
        {
            get
            {
                return this.productRequestId;
            }
            set
            {
                this.productRequestId = value;
            }
        }

        public long ProductUId
        {
            get
            {
                return this.productUId;
            }
            set
            {
                this.productUId = value;
            }
        }

        public decimal Quantity
        {
            get
            {
                return this.quantity;
            }
            set
            {
                this.quantity = value;
            }
        }

        public long SupplierUId
        {
            get
            {
                return this.supplierUId;
            }
            set
            {
                this.supplierUId = value;
            }
        }

        /// <summary>
        /// Internal display fields, kept alongside the product uid and not refreshed from it.
        /// </summary>
        internal string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// `Price` and `SellPrice` are two independent values; neither is derived from the other.
        /// </summary>
        public decimal Price
        {
            get
            {
                return this.price;
            }
            set
            {
                this.price = value;
            }
        }

        public decimal SellPrice
        {
            get
            {
                return this.sellPrice;
            }
            set
            {
                this.sellPrice = value;
            }
        }

        /// <summary>
        /// Unit uid stored as given; nothing here checks it against the product.
        /// </summary>
        public long ProductUnitUid { get; set; }

        internal string Barcode
        {
            get
            {
                return this.barcode;
            }
            set
            {
                this.barcode = value;
            }
        }

        internal string Category
        {
            get
            {
                return this.category;
            }
            set
            {
                this.category = value;
            }
        }

        public string Remark { get; set; }

        /// <summary>
        /// Free-text attribute slots stored as plain strings with no parsing.
        /// </summary>
        public string Attribute4 { get; set; }

        public string Attribute6 { get; set; }
    }
}
