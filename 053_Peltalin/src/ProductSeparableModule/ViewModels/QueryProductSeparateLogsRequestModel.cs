/*
 * Request and response shapes for querying product separation logs. The request carries page size,
 * current page, product uids as strings and an optional time range. The response holds page
 * metadata and a list of log entries, each with its own list of item lines.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    internal class QueryProductSeparateLogsRequestModel : BaseApiModel
    {
        public int pageSize { get; set; }
        public int currentPage { get; set; }

        public List<String> productUids { get; set; }
        /// <summary>
        /// Nullable, so either end of the time range can be left unset.
        /// </summary>
        public DateTime? startTime { get; set; }
        public DateTime? endTime { get; set; }
    }

    internal class QueryProductSeparateLogsResponseModel
    {
        public int pageSize { get; set; }
        public int currPage { get; set; }

        public string sortBy { get; set; }
        public int totalSize { get; set; }
        public List<QueryProductSeparateItem> result { get; set; }
    }

    internal class QueryProductSeparateItem
    {
        /// <summary>
        /// Item lines of this entry, each of type QueryProductSeparateItemitem.
        /// </summary>
        public List<QueryProductSeparateItemitem> logItemList { get; set; }
        public Int64 id { get; set; }
        public int userId { get; set; }
        public Int64 uid { get; set; }
        public Int64 productUid { get; set; }
        public Int64 cashierUid { get; set; }
        public decimal useQuantity { get; set; }
        public decimal buyPrice { get; set; }
        public decimal totalBuyPrice { get; set; }
        public decimal finalStock { get; set; }
        public DateTime seperateDatatime { get; set; }

        public DateTime dataTime { get; set; }

    }
    /// <summary>
    /// One line of a log entry, with the finished product uid, quantity, buy prices, final stock
    /// and the uid of its parent log.
    /// </summary>
    internal class QueryProductSeparateItemitem
    {
        public Int64 id { get; set; }
        public int userId { get; set; }

        public Int64 finishProductUid { get; set; }
        public decimal quantity { get; set; }
        public decimal buyPrice { get; set; }

        public decimal totalBuyPrice { get; set; }

        public decimal finalStock { get; set; }

        public decimal finalBuyPrice { get; set; }
        public Int64 productseparatelogUid { get; set; }


    }
}
