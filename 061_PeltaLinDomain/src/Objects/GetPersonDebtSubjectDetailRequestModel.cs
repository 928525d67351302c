using System;


namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 检索个人挂账账户卡号
    /// </summary>
    [Serializable]
    public class GetPersonDebtSubjectDetailRequestModel : BaseApiModel
    {
        /// <summary>
        /// 挂账主体UID
        /// </summary>
        public long subjectUid { get; set; }

        /// <summary>
        /// 子账户UID
        /// </summary>
        public long? subSubjectUid { get; set; }

        /// <summary>
        /// 起始时间
        /// </summary>
        public DateTime startTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime endTime { get; set; }

        /// <summary>
        /// 订单创建者Id
        /// </summary>
        public long? orderCreateUserId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string sn { get; set; }

        /// <summary>
        /// 退款状态 1:已退尽2:未退尽
        /// </summary>
        public int? refundState { get; set; }

        /// <summary>
        /// 当前时间-过期天数
        /// </summary>
        public DateTime endExpiredTime { get; set; }
        /// <summary>
        /// No default is set here, so curPage and pageSize start at zero unless the caller sets
        /// them.
        /// </summary>
        public int curPage { get; set; }
        public int pageSize { get; set; }
    }
}
