/*
 * ProductAttribute is one selectable attribute of a product, such as a taste or add-on. It has a
 * group, a name and a text value, and it belongs to a package through packageUid. Create builds
 * one from a DataRow, copying only some of the columns. Equality uses uid and packageUid. The
 * price helpers turn the text attributeValue into a decimal and let discount or original values
 * take its place. ToMatchData and Clone serve the ICheckoutKey contract and copying.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PeltaLin.Infrastructure.Extensions;
using PosCheckout;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductAttribute : IEquatable<ProductAttribute>, ICheckoutKey
    {

        /// <summary>
        /// Stricter than ProductAttribute.Equals: two attributes also need the same quantity, so a
        /// null quantity only matches another null. The hash uses only uid, which stays consistent
        /// because equal items always share a uid.
        /// </summary>
        public class ProductAttributeEqualityComparer : IEqualityComparer<ProductAttribute>
        {
            public bool Equals(ProductAttribute x, ProductAttribute y)
            {
                return x.Equals(y) &&
                       x.quantity == y.quantity;
            }

            public int GetHashCode(ProductAttribute obj)
            {
                if (obj == null)
                    return 0;
                return obj.uid.GetHashCode();
            }
        }

        private long _uid;

        private string _attributeGroup;

        private string _attributeName;

        private string _attributeValue;

        private string _sortValue;

        public long uid
        {
            get
            {
                return (this._uid);
            }
            set
            {
                this._uid = value;
            }
        }

        public string attributeGroup
        {
            get
            {
                return (this._attributeGroup);
            }
            set
            {
                this._attributeGroup = value;
            }
        }

        public string attributeName
        {
            get
            {
                return (this._attributeName);
            }
            set
            {
                this._attributeName = value;
            }
        }

        public string attributeValue
        {
            get
            {
                return (this._attributeValue);
            }
            set
            {
                this._attributeValue = value;
            }
        }

        /// <summary>
        /// Part of identity: Equals treats the same uid under two different packageUid values as
        /// two different attributes.
        /// </summary>
        public long packageUid
        {
            get;
            set;
        }

        public string sortValue
        {
            get
            {
                return (this._sortValue);
            }
            set
            {
                this._sortValue = value;
            }
        }

        public int enjoyDiscount
        {
            get;
            set;
        }

        public Nullable<decimal> discountPrice
        {
            get;
            set;
        }

        public Nullable<decimal> discountMoney
        {
            get;
            set;
        }

        public Nullable<int> AttributeSortOrder
        {
            get;
            set;
        }

        public Nullable<int> PackageSortOrder
        {
            get;
            set;
        }

        public Nullable<int> suggest
        {
            get;
            set;
        }

        public decimal SellPrice
        {
            get;
            set;
        }

        public Nullable<int> limitForSell
        {
            get;
            set;
        }

        /// <summary>
        /// A separate value from uid that Create does not fill. OpenApiProductAttribute hides it
        /// with a property that maps onto uid.
        /// </summary>
        public long productAttributeUid
        {
            get;
            set;
        }

        public Nullable<int> fixedPrice
        {
            get;
            set;
        }

        /// <summary>
        /// Only the nested ProductAttributeEqualityComparer compares this; Equals and ToMatchData
        /// ignore it.
        /// </summary>
        public Nullable<decimal> quantity
        {
            get;
            set;
        }

        public string attributeCode
        {
            get;
            set;
        }

        public Nullable<int> minSellQuantity
        {
            get;
            set;
        }
        /// <summary>
        /// When set, GetAttributeValueForWebOrder uses this instead of parsing attributeValue.
        /// </summary>
        public Nullable<decimal> attributeOriginalValue
        {
            get;
            set;
        }

        /// <summary>
        /// Copies named columns through GetValue and GetNullableValue. SellPrice, quantity,
        /// discountMoney, productAttributeUid, attributeOriginalValue and the two sort orders keep
        /// their defaults.
        /// </summary>
        internal static ProductAttribute Create(DataRow row)
        {

            ProductAttribute productAttribute = new ProductAttribute();
            productAttribute.attributeGroup = row.GetValue<string>("attributeGroup");
            productAttribute.attributeName = row.GetValue<string>("attributeName");
            productAttribute.sortValue = row.GetValue<string>("sortValue");
            productAttribute.attributeValue = row.GetValue<string>("attributeValue");
            // Sets discountPrice to 0, not null, so GetSellPrice on a freshly created attribute
            // returns 0 rather than the parsed attributeValue until discountPrice is reassigned.
            productAttribute.discountPrice = default(decimal);
            productAttribute.enjoyDiscount = row.GetValue<int>("enjoyDiscount");
            productAttribute.packageUid = row.GetValue<long>("packageUid");
            productAttribute.uid = row.GetValue<long>("uid");
            productAttribute.suggest = row.GetNullableValue<int>("suggest");
            productAttribute.limitForSell = row.GetNullableValue<int>("limitForSell");
            productAttribute.fixedPrice = row.GetNullableValue<int>("fixedPrice");
            productAttribute.attributeCode = row.GetValue<string>("attributeCode");
            productAttribute.minSellQuantity = row.GetNullableValue<int>("minSellQuantity");
            return productAttribute;
        }

        /// <summary>
        /// Matches on uid and packageUid only. Names, values, prices and quantity are ignored.
        /// </summary>
        public bool Equals(ProductAttribute other)
        {
            if (other == null)
                return false;
            if (this.uid != other.uid)
                return false;
            if (this.packageUid != other.packageUid)
                return false;
            return true;
        }

        public decimal GetAttributeValue()
        {
            decimal result;
            // Parses with the current culture. For example, "12.5" gives 12.5, while null, empty
            // or non-numeric text gives 0 instead of an exception.
            if (!decimal.TryParse(this.attributeValue, out result))
            {
                result = default(decimal);
            }
            return result;
        }

        public decimal GetAttributeValueForWebOrder()
        {
            // For web orders, a stored original value wins; otherwise it falls back to the parsed
            // attributeValue.
            if (attributeOriginalValue.HasValue) return attributeOriginalValue.Value;
            else return this.GetAttributeValue();
        }

        /// <summary>
        /// A set discountPrice overrides the parsed value. With discountPrice 8 and attributeValue
        /// "10", the result is 8; with discountPrice null, it is 10.
        /// </summary>
        public decimal GetSellPrice()
        {
            decimal? nullable = this.discountPrice;
            if (nullable == null)
            {
                return (this.GetAttributeValue());
            }
            return (nullable.GetValueOrDefault());
        }

        public decimal GetSubtotal()
        {
            // A null discountMoney counts as 0.
            return (this.discountMoney.GetValueOrDefault());
        }

        /// <summary>
        /// Only uid goes into the key, e.g. uid 42 gives "42", so the same attribute in two
        /// packages produces the same match data even though Equals tells them apart.
        /// </summary>
        public string ToMatchData()
        {
            return this.uid.ToString();
        }

        /// <summary>
        /// A shallow copy. Every field here is a string, a number or a nullable number, so changing
        /// the copy's properties leaves the original untouched.
        /// </summary>
        public ProductAttribute Clone()
        {
            return (ProductAttribute)this.MemberwiseClone();
        }
    }
}
