/*
 * Paged query for a member card's coupon code records, optionally filtered by a redemption time
 * range and searchStr. Paging starts at page 1 with 10 rows unless the caller sets other values,
 * and ToString renders the whole request as JSON.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询金额券领取记录请求对象
    /// </summary>
    [Serializable]
    public class QueryCustomerCouponCodePageRequestModel : BaseApiModel
    {
        /// <summary>
        /// Defaults apply to any instance built through this constructor, so a request that never
        /// sets paging asks for the first page of ten.
        /// </summary>
        public QueryCustomerCouponCodePageRequestModel()
        {
            this.currentPage = 1;
            this.pageSize = 10;
        }
        /// <summary>
        /// 领取人，会员卡 uid
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 核销开始时间
        /// </summary>
        public DateTime? usedStartDateTime { get; set; }
        /// <summary>
        /// 核销结束时间
        /// </summary>
        public DateTime? usedEndDateTime { get; set; }
        /// <summary>
        /// 核销优惠券所在分支名称
        /// </summary>
        public string searchStr { get; set; }
        /// <summary>
        /// 当前页
        /// </summary>
        public int currentPage { get; set; }
        /// <summary>
        /// 每页数目
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// Returns the JSON text from JsonHelper, so logging or printing a request shows all of its
        /// field values.
        /// </summary>
        public override string ToString()
        {
            string jsonStr = JsonHelper.ToJson(this);
            return jsonStr;
        }

    }
}
