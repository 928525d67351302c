/*
 * Shapes the paged split-log response, a page header wrapping result entries. Each entry describes
 * one split of a product and carries its own list of detail rows. The service reads only result,
 * so pageSize, currPage, sortBy and totalSize are filled on deserialization but go unused here.
 */
using System;
using System.Collections.Generic;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    class QueryProductSeparateLogsResponseModel
    {
        public int pageSize { get; set; }
        public int currPage { get; set; }
        public string sortBy { get; set; }
        public int totalSize { get; set; }
        /// <summary>
        /// This stays null when the server sends no entries, and the service then returns null.
        /// </summary>
        public List<QueryProductSeparateItem> result { get; set; }
    }

    class QueryProductSeparateItem
    {
        /// <summary>
        /// Holds the detail rows of this one split, each naming a finished product with its
        /// quantity and cost figures.
        /// </summary>
        public List<QueryProductSeparateItemitem> logItemList { get; set; }
        public long id { get; set; }
        public int userId { get; set; }
        public long uid { get; set; }
        public long productUid { get; set; }
        public long cashierUid { get; set; }
        public decimal useQuantity { get; set; }
        public decimal buyPrice { get; set; }
        public decimal totalBuyPrice { get; set; }
        public decimal finalStock { get; set; }
        public DateTime seperateDatatime { get; set; }
        public DateTime dataTime { get; set; }
    }

    class QueryProductSeparateItemitem
    {
        public long id { get; set; }
        public int userId { get; set; }
        public long finishProductUid { get; set; }
        public decimal quantity { get; set; }
        public decimal buyPrice { get; set; }
        public decimal totalBuyPrice { get; set; }
        public decimal finalStock { get; set; }
        public decimal finalBuyPrice { get; set; }
        public long productseparatelogUid { get; set; }
    }
}
