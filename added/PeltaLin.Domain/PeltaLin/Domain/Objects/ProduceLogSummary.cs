using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A page of the production log (semi-finished products made into finished ones) between two
    /// times, optionally filtered by a keyword.
    /// </summary>
    [Serializable]
    public class QueryProduceLogSummaryByPageRequestModel : PeltaLin.BaseApiModel
    {
        public QueryProduceLogSummaryByPageRequestModel()
        {
        }

        public QueryProduceLogSummaryByPageRequestModel(Owner user)
        {
            Account = user.Account;
            Password = user.Password;
        }

        public string produceStartTime { get; set; }

        public string produceEndTime { get; set; }

        public string keyword { get; set; }

        public int currPage { get; set; }

        public int pageSize { get; set; }
    }

    [Serializable]
    public class QueryProduceLogSummaryByPageResponseModel : ApiResult
    {
        public ProduceLogSummaryByPageResult data { get; set; }
    }

    /// <summary>
    /// One page of the production log with the totals over all its pages.
    /// </summary>
    [Serializable]
    public class ProduceLogSummaryByPageResult
    {
        public int currPage { get; set; }

        public int pageSize { get; set; }

        public int totalSize { get; set; }

        public decimal totalGoodQuantity { get; set; }

        public decimal totalSubstandardQuantity { get; set; }

        public decimal totalSellAmount { get; set; }

        public List<ProduceLogSummaryItem> result { get; set; }
    }

    /// <summary>
    /// One production: when and by whom, the semi-finished product used and the finished product made
    /// (names, specs, units, prices, quantities) and the substandard quantity.
    /// </summary>
    [Serializable]
    public class ProduceLogSummaryItem
    {
        public DateTime? produceTime { get; set; }

        public string cashierName { get; set; }

        public string semiFinishedProductName { get; set; }

        public string semiFinishedProductUnitName { get; set; }

        public decimal? semiFinishedProductSellPrice { get; set; }

        public string finishedProductName { get; set; }

        public string finishedProductSpecsName { get; set; }

        public string finishedProductUnitName { get; set; }

        public decimal? finishedProductSellPrice { get; set; }

        public decimal? finishedProductStockAdd { get; set; }

        public decimal? finishedProductQuantity { get; set; }

        public decimal? substandardQuantity { get; set; }
    }
}
