/*
 * Defines the JSON shapes for a store's production receive-store setup: a request that names a
 * store, and a reply carrying that store's default receive store plus a list of receive-store
 * entries, each with an id, a name and a default flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ProductionReceiveStoreConfigRequestModel : BaseApiModel
    {
        [JsonProperty("storeId")]
        public int StoreId { get; set; }
    }

    public class ProductionReceiveStoreConfigDTO
    {
        [JsonProperty("storeId")]
        public int StoreId { get; set; }

        [JsonProperty("defaultReceiveStoreId")]
        public int DefaultReceiveStoreId { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null when the JSON lacks "receiveStores".
        /// </summary>
        [JsonProperty("receiveStores")]
        public List<ProductionReceiveStoreDTO> ReceiveStores { get; set; }
    }

    public class ProductionReceiveStoreDTO
    {
        [JsonProperty("storeId")]
        public int StoreId { get; set; }

        /// <summary>
        /// Reads as false when "isDefault" is absent.
        /// </summary>
        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }

        [JsonProperty("storeName")]
        public string StoreName { get; set; }
    }
}
