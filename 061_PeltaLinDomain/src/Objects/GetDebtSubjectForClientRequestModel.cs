using System;


namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 获取挂账主体列表
    /// </summary>
    [Serializable]
    public class GetDebtSubjectForClientRequestModel:BaseApiModel
    {
        /// <summary>
        /// 查询关键字
        /// </summary>
        public string keyword { get; set; }

        /// <summary>
        /// 当前页数
        /// </summary>
        public int curPage { get; set; }

        /// <summary>
        /// 每页显示条数
        /// </summary>
        public int pageSize { get; set; } = 10;
        /// <summary>
        /// 是否查询仅查有挂帐的,没挂账的则不查询，已退完的也不展示
        /// </summary>
        public bool queryNoAmountArrear { get; set; }

        /// <summary>
        /// 各账户过期且未退尽账单超过两张的客户查询
        /// </summary>
        public bool queryExpiredNoRefund { get; set; }

        /// <summary>
        /// 当前时间-过期天数
        /// </summary>
        public DateTime endExpiredTime { get; set; }
    }
}
