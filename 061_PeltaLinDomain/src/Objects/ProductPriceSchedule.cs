/*
 * Models for querying scheduled price adjustments and their details.
 * QueryProductPriceSchedulesRequest asks for a page of schedules in an execution-time window, with
 * an optional state, and is answered by a list of ProductPriceSchedule.
 * QueryProductPriceScheduleDetailRequest asks for one schedule by uid and is answered by a
 * QueryProductPriceScheduleDetail, which adds per-product adjustResults. Each
 * ProductPriceScheduleDetail holds one product's AdjustPrice entries, each tagged with a customer
 * category uid, and QueryProductPriceScheduleDetails wraps a page of detail records with paging
 * counters.
 */
using System.Collections.Generic;
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductPriceSchedule 
    {
        public DateTime createdDatetime { set; get; }
        public DateTime executionTime { set; get; }
        public long id { set; get; }
        public decimal productNum { set; get; }
        public string remark { set; get; }
        public int state { set; get; }
        public decimal storeNum { set; get; }
        public long uid { set; get; }
        public long userId { set; get; }
    }

    [Serializable]
    public class QueryProductPriceSchedulesRequest : BaseApiModel
    {
        /// <summary>
        /// currentPage starts at 0 and pageSize at 8 unless the caller sets them.
        /// </summary>
        public int currentPage { set; get; } = 0;
        /// <summary>
        /// Unless set, both ends of the window default to the local time when the request object is
        /// built, so a request left at its defaults asks for a window of almost no width.
        /// </summary>
        public DateTime endExecutionTime { set; get; } = DateTime.Now;
        /// <summary>
        /// needState is nullable, so leaving it null leaves the state unset.
        /// </summary>
        public int? needState { set; get; }
        public int pageSize { set; get; } = 8;
        public DateTime startExecutionTime { set; get; } = DateTime.Now;
    }

    [Serializable]
    public class QueryProductPriceSchedulesResponse : ApiResult
    {
        /// <summary>
        /// This response carries its list under result, while the detail responses use data.
        /// </summary>
        public List<ProductPriceSchedule> result { set; get; }
    }
    
    [Serializable]
    public class ProductPriceScheduleDetail 
    {
        /// <summary>
        /// 调价detail
        /// </summary>
        public long productUid { set; get; }
        /// <summary>
        /// Each AdjustPrice here is one before-and-after price pair for this product, tagged with a
        /// customer category uid.
        /// </summary>
        public List<AdjustPrice> adjustPrices { set; get; }
    }
    [Serializable]
    public class AdjustPrice {
        /// <summary>
        /// 调整后的价格
        /// </summary>
        public decimal adjustPrice { set; get; }
        /// <summary>
        /// 调整前的价格
        /// </summary>
        public decimal priceBeforeAdjust { set; get; }
        /// <summary>
        /// 会员分类uid
        /// </summary>
        public long customerCategoryUid { set; get; }
        /// <summary>
        /// 原价
        /// </summary>
        public decimal commonCustomerPrice { set; get; }
        /// <summary>
        /// 原价备份
        /// </summary>
        public decimal sellPrice2 { set; get; }
    }

   [Serializable]
   public class QueryProductPriceScheduleDetailRequest : BaseApiModel
    {
        public long productPriceScheduleUid { set; get; }
    }
   [Serializable]
   public class QueryProductPriceScheduleDetailResponse : ApiResult
    {
        public QueryProductPriceScheduleDetail data { set; get; }
    }

    [Serializable]
    public class QueryProductPriceScheduleDetail
    {
        public List<ProductPriceScheduleDetail> adjustResults { set; get; }
        /// <summary>
        /// Both times default to construction time and keep that value when the payload does not
        /// set them.
        /// </summary>
        public DateTime createdDatetime { set; get; } = DateTime.Now;
        public DateTime executionTime { set; get; } = DateTime.Now;
        public long id { set; get; }
        public decimal productNum { set; get; }
        public int state { set; get; }
        public decimal storeNum { set; get; }
        public long uid { set; get; }
        public long userId { set; get; }
        public string remark { set; get; }
    }
    [Serializable]
    public class QueryProductPriceScheduleDetails
    {
        /// <summary>
        /// Paging counters are kept as returned, and nothing here checks them against the size of
        /// result.
        /// </summary>
        public int currPage { set; get; }
        public int pageSize { set; get; }
        public int totalSize { set; get; }
        public List<QueryProductPriceScheduleDetail> result { get; set; }
    }

    [Serializable]
    public class QueryProductPriceScheduleDetailsResponse : ApiResult
    {
        public QueryProductPriceScheduleDetails data { set; get; }
    }

}
