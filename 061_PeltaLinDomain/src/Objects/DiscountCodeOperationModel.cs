/*
 * Data shapes for discount-code print tasks. There are paged requests for tasks within a date
 * range and for the products of one task, and paged results that carry those rows. A further
 * request reports a task's state together with product uids. The request types inherit
 * BaseApiModel, and the results return paging values and a sort key.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class DiscountCodeTaskPageRequestModel : BaseApiModel
    {
        /// <summary>
        /// The task date range bounds are plain strings, and no format is enforced by these
        /// classes.
        /// </summary>
        public string startTaskDateTime { get; set; }
        public string endTaskDateTime { get; set; }
        /// <summary>
        /// Paging values are unchecked ints, so zero or negative pages pass through as given.
        /// </summary>
        public int currentPage { get; set; }
        public int pageSize { get; set; }
    }

    public class DiscountCodeTaskProductPageRequestModel : BaseApiModel
    {
        public long taskUid { get; set; }
        public int currentPage { get; set; }
        public int pageSize { get; set; }
    }

    public class DiscountCodeTaskPageResult
    {
        public int currPage { get; set; }
        public int pageSize { get; set; }
        public int totalSize { get; set; }
        public List<DiscountCodeTaskItem> result { get; set; }
        public string sortBy { get; set; }
    }

    public class DiscountCodeTaskProductPageResult
    {
        public int currPage { get; set; }
        public int pageSize { get; set; }
        public int totalSize { get; set; }
        public List<DiscountCodeTaskProductItem> result { get; set; }
        public string sortBy { get; set; }
    }

    public class DiscountCodeTaskItem
    {
        public long id { get; set; }
        public int userId { get; set; }
        public long uid { get; set; }
        public string taskNo { get; set; }
        /// <summary>
        /// taskState is an int here but a short in DiscountCodePrintStateUpdateModel, so any value
        /// sent back must fit in a short.
        /// </summary>
        public int taskState { get; set; }
        public int totalProductCount { get; set; }
        public int totalPrintQuantity { get; set; }
        public string remark { get; set; }
        public DateTime? taskDateTime { get; set; }
        public int createUserId { get; set; }
        public long createCashierUid { get; set; }
        public DateTime? taskCreateDateTime { get; set; }
        public int updateUserId { get; set; }
        public long updateCashierUid { get; set; }
        public DateTime? taskUpdateDateTime { get; set; }
    }

    public class DiscountCodeTaskProductItem
    {
        public long id { get; set; }
        public int taskUserId { get; set; }
        public long taskUid { get; set; }
        public long productUid { get; set; }
        /// <summary>
        /// discountPrice is a decimal per product. printState is a raw int whose values are not
        /// defined in these classes.
        /// </summary>
        public decimal discountPrice { get; set; }
        public int printQuantity { get; set; }
        public int printState { get; set; }
        public string remark { get; set; }
    }

    public class DiscountCodeUpdatePrintStateRequestModel : BaseApiModel
    {
        public DiscountCodePrintStateUpdateModel printState { get; set; }
    }

    public class DiscountCodePrintStateUpdateModel
    {
        public long uid { get; set; }
        public long cashierUid { get; set; }
        public long taskUid { get; set; }
        public short taskState { get; set; }
        /// <summary>
        /// Product uids covered by this update. Nothing here initialises the list, so it may be
        /// null.
        /// </summary>
        public List<long> printProductUids { get; set; }
    }
}
