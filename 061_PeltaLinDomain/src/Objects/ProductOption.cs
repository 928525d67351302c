/*
 * Holds per-user options for a product's EShop display, ordering and self-service, loaded from a
 * data row by Create. Ordering, hide flags and price are nullable, so an unset value can be told
 * apart from zero.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductOption
    {
        private long productUId;
        public long ProductUId
        {
            get { return productUId; }
            set { productUId = value; }
        }

        private long userId;
        public long UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        /// <summary>
        /// Starts as an empty string, and Create overwrites it with whatever GetValue returns.
        /// </summary>
        private string eShopDisplayName = string.Empty;
        public string EShopDisplayName
        {
            get { return eShopDisplayName; }
            set { eShopDisplayName = value; }
        }

        private int? productOrder;
        public int? ProductOrder
        {
            get { return productOrder; }
            set { productOrder = value; }
        }

        private int? hideFromEShop;
        public int? HideFromEShop
        {
            get { return hideFromEShop; }
            set { hideFromEShop = value; }
        }

        public int? HideFromOrder { get; set; }

        private decimal? eShopSellPrice;
        public decimal? EShopSellPrice
        {
            get { return eShopSellPrice; }
            set { eShopSellPrice = value; }
        }

        private int? hideFromSelfService;
        public int? HideFromSelfService
        {
            get { return hideFromSelfService; }
            set { hideFromSelfService = value; }
        }

        /// <summary>
        /// The display name comes from the column eShopDisplay. The nullable properties are read
        /// with GetNullableValue, and the ids and name with GetValue. Being internal, Create is
        /// callable only within this assembly.
        /// </summary>
        internal static ProductOption Create(DataRow row)
        {
            return new ProductOption()
            {
                ProductUId = row.GetValue<long>("productUId"),
                UserId = row.GetValue<long>("userId"),
                EShopDisplayName = row.GetValue<string>("eShopDisplay"),
                ProductOrder = row.GetNullableValue<int>("productOrder"),
                HideFromEShop = row.GetNullableValue<int>("hideFromEShop"),
                HideFromOrder = row.GetNullableValue<int>("hideFromOrder"),
                EShopSellPrice = row.GetNullableValue<decimal>("eShopSellPrice"),
                HideFromSelfService = row.GetNullableValue<int>("hideFromSelfService")
            };
        }
    }
}
