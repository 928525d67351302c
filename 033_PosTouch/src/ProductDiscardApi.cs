/*
 * Data shapes for a stock-discard request: the request carries the owner's credentials, the
 * cashier, a creation time, remarks, a submit type and a list of items, and each item can list
 * quantities per product batch and unit.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PosTouch
{
    [Serializable]
    class DiscardInventoryRequestModel : BaseApiModel
    {
        public DiscardInventoryRequestModel()
        { }

        /// <summary>
        /// Copies the owner's account and password into the inherited fields; every other property
        /// keeps its default until set.
        /// </summary>
        public DiscardInventoryRequestModel(PeltaLin.Domain.Objects.Owner user)
        {
            account = user.Account;
            password = user.Password;
        }

        public System.Int64 cashierUid { get; set; }

        public DateTime createdDateTime { get; set; }

        public String remarks { get; set; }

        public List<DiscardInventoryItem> items { get; set; }

        public int submitType { get; set; }
    }

    [Serializable()]
    partial class DiscardInventoryItem
    {
        public System.Int64 productUid { get; set; }

        /// <summary>
        /// Nullable, so the quantity and prices can stay unset instead of reading as zero.
        /// </summary>
        public decimal? quantity { get; set; }

        public decimal? buyPrice { get; set; }

        public decimal? sellPrice { get; set; }

        public System.Int64? reasonUid { get; set; }

        public System.Int64? productUnitUid { get; set; }

        public decimal? discardInventoryPrice { get; set; }

        public decimal? discardInventoryTotalAmount { get; set; }

        public List<DiscardInventoryProductBatch> discardProductBatchs { get; set; }

        public System.Int64? RepeatProductSpecUid { get; set; }
    }

    [Serializable()]
    public class DiscardInventoryProductBatch
    {
        public System.Int64 productBatchUid { get; set; }

        public System.Int64 productUnitUid { get; set; }

        public decimal quantity { get; set; }
    }
}
