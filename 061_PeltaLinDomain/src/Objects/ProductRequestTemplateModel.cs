/*
 * Holds the shapes used to query a product delivery request by its uid, and the returned request
 * with its line items, serialized by Json.NET under lowercase names. ProductRequestTemplateRemind
 * keeps one lazily created shared instance. Its list of upcoming template reminders is loaded from
 * IProductRequestTemplateServices, which is resolved through ObjectsContainer when the instance is
 * built and again on every Refresh call.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    #region 配送请求模版
    [Serializable]
    public class QueryProductRequestRequest : BaseApiModel
    {

        [JsonProperty("productRequestUid", NullValueHandling = NullValueHandling.Ignore)]
        public long productRequestUid { get; set; }
    }

    [Serializable]
    public class ProductRequestData
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long id { get; set; }

        [JsonProperty("uid", NullValueHandling = NullValueHandling.Ignore)]
        public long uid { get; set; }

        [JsonProperty("alreadyPayAmount", NullValueHandling = NullValueHandling.Ignore)]
        public decimal alreadyPayAmount { get; set; }

        [JsonProperty("userId", NullValueHandling = NullValueHandling.Ignore)]
        public long userId { get; set; }

        [JsonProperty("createdDatetime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime createdDatetime { get; set; }

        /// <summary>
        /// Nullable, so a request can carry no arrival or delivery time. With Ignore, a null value
        /// is left out of the JSON instead of being written as null.
        /// </summary>
        [JsonProperty("specifiedArriveTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? specifiedArriveTime { get; set; }

        [JsonProperty("specifiedDeliveryTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? specifiedDeliveryTime { get; set; }

        [JsonProperty("items", NullValueHandling = NullValueHandling.Ignore)]
        public List<ProductRequestItem> items { get; set; }
    }

    [Serializable]
    public class ProductRequestItem
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long id { get; set; }

        [JsonProperty("productRequestId", NullValueHandling = NullValueHandling.Ignore)]
        public long productRequestId { get; set; }

        [JsonProperty("productUid", NullValueHandling = NullValueHandling.Ignore)]
        public long productUid { get; set; }

        /// <summary>
        /// The price is per unit of the unit named by productUnitUid, and quantity counts in that
        /// same unit.
        /// </summary>
        [JsonProperty("productUnitPrice", NullValueHandling = NullValueHandling.Ignore)]
        public decimal productUnitPrice { get; set; }

        [JsonProperty("productUnitUid", NullValueHandling = NullValueHandling.Ignore)]
        public long productUnitUid { get; set; }

        [JsonProperty("quantity", NullValueHandling = NullValueHandling.Ignore)]
        public decimal quantity { get; set; }

        [JsonProperty("supplierUid", NullValueHandling = NullValueHandling.Ignore)]
        public long supplierUid { get; set; }

        [JsonProperty("userId", NullValueHandling = NullValueHandling.Ignore)]
        public long userId { get; set; }
    }

    [Serializable]
    public class ProductRequestTemplateRemind
    {
        /// <summary>
        /// Backs Current. It stays null until the first read of Current, which then builds the
        /// instance and loads its reminders.
        /// </summary>
        private static ProductRequestTemplateRemind current;
        /// <summary>
        /// Starts as an empty list, but the constructor's Refresh call replaces it straight away
        /// with the service's result.
        /// </summary>
        public List<ProductRequestTemplate> NextRemindProductRequests = new List<ProductRequestTemplate>();

        /// <summary>
        /// Construction is not cheap: it resolves the service and fetches reminders immediately.
        /// Any exception from that escapes the constructor and therefore the first read of Current.
        /// </summary>
        public ProductRequestTemplateRemind()
        {
            Refresh();
        }

        public static ProductRequestTemplateRemind Current
        {
            get
            {
                if (current == null)
                {
                    current = new ProductRequestTemplateRemind();
                }
                return current;
            }
        }

        /// <summary>
        /// Assigns the service's list to the field, replacing the reference instead of editing the
        /// old list. A caller that kept the earlier list reference keeps the earlier contents.
        /// </summary>
        public void Refresh()
        {
            // The service is looked up again on every call instead of being cached, so each
            // Refresh uses whatever implementation the container holds at that moment.
            IProductRequestTemplateServices services = ObjectsContainer.GetObject<IProductRequestTemplateServices>(false);
            NextRemindProductRequests = services.GetNextRemindProductRequests();
        }
    }

    #endregion
}
