/*
 * Data classes for a product price-adjustment request that Json.NET serializes. The request wraps
 * one ticket, which holds its creator ids, creation time, remark and a list of items. Each item
 * names a product and carries up to three optional new prices.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    #region 调价单

    [Serializable]
    public class AdjustProductPriceRequestModel : BaseApiModel
    {
        [JsonProperty("ticket", NullValueHandling = NullValueHandling.Ignore)]
        public AdjustProductPriceTicket ticket { get; set; }
    }
    [Serializable]
    public class AdjustProductPriceTicket
    {
        [JsonProperty("uid", NullValueHandling = NullValueHandling.Ignore)]
        public long uid { get; set; }

        [JsonProperty("cashierUid", NullValueHandling = NullValueHandling.Ignore)]
        public long cashierUid { get; set; }

        /// <summary>
        /// long and DateTime cannot be null, so the Ignore setting never drops them. An unset value
        /// is written as 0 or DateTime.MinValue.
        /// </summary>
        [JsonProperty("createdDatetime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime createdDatetime { get; set; }

        [JsonProperty("remark", NullValueHandling = NullValueHandling.Ignore)]
        public string remark { get; set; }

        [JsonProperty("items", NullValueHandling = NullValueHandling.Ignore)]
        public List<AdjustProductPriceTicketItem> items { get; set; }
    }

    [Serializable]
    public class AdjustProductPriceTicketItem
    {
        /// <summary>
        /// product.uid
        /// </summary>
        [JsonProperty("productUid", NullValueHandling = NullValueHandling.Ignore)]
        public long productUid { get; set; }
        /// <summary>
        /// Unlike productUid, these three prices have no JsonProperty attribute, so the
        /// serializer's own settings decide their names and null handling. They are nullable so
        /// that an item can leave a price unset.
        /// </summary>
        public decimal? sellPrice { get; set; }
        public decimal? sellPrice2 { get; set; }
        public decimal? customerPrice { get; set; }
    }
    #endregion
}
