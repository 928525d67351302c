namespace PeltaLin.Domain.Objects
{
    using System;

    /// <summary>
    /// 售出信息查询
    /// </summary>
    public class QuerySellInfoPageRequestModel : BaseApiModel
    {

        /// <summary>
        /// 收银编号（空时查询全部）
        /// </summary>
        public long? cashierUid { get; set; }

        /// <summary>
        /// 当前页（为空则返回list结构的数据）
        /// </summary>
        public int? currentPage { get; set; }

        /// <summary>
        /// 每页数量
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        /// 会员UID
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 起始时间
        /// </summary>
        public DateTime? startDatetime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? endDatetime { get; set; }
        
    }

    
}
