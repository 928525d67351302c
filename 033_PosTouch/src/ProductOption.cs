/*
 * Serializable per-product settings for a user: online-shop display name, ordering position, hide
 * flags and an online-shop price. Every property is a plain read/write pass-through; no value is
 * checked or derived.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    public class ProductOption
    {
        private long productUId;
        private long userId;
        /// <summary>
        /// Starts as an empty string rather than null, so readers get "" until a name is assigned.
        /// </summary>
        private string eShopDisplayName = string.Empty;
        /// <summary>
        /// Nullable, so an unset order position is distinguishable from zero.
        /// </summary>
        private int? productOrder;
        private int? hideFromEShop;
        private decimal? eShopSellPrice;

        public ProductOption()
        {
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

        public long UserId
        {
            get
            {
                return this.userId;
            }
            set
            {
                this.userId = value;
            }
        }

        public string EShopDisplayName
        {
            get
            {
                return this.eShopDisplayName;
            }
            set
            {
                this.eShopDisplayName = value;
            }
        }

        public int? ProductOrder
        {
            get
            {
                return this.productOrder;
            }
            set
            {
                this.productOrder = value;
            }
        }

        public int? HideFromEShop
        {
            get
            {
                return this.hideFromEShop;
            }
            set
            {
                this.hideFromEShop = value;
            }
        }

        /// <summary>
        /// Auto-property with no backing field, unlike the other settings, but it behaves the same
        /// way: null until assigned.
        /// </summary>
        public int? HideFromOrder { get; set; }

        /// <summary>
        /// Null means no online-shop price has been set; no fallback to another price is applied
        /// here.
        /// </summary>
        public decimal? EShopSellPrice
        {
            get
            {
                return this.eShopSellPrice;
            }
            set
            {
                this.eShopSellPrice = value;
            }
        }
    }
}
