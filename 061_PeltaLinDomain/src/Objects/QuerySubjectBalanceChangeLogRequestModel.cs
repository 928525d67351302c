using System;
using System.Collections.Generic;


namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询历史明细记录请求模型
    /// </summary>
    [Serializable]
    public class QuerySubjectBalanceChangeLogRequestModel : BaseApiModel
    {
        /// <summary>
        /// 主体uid
        /// </summary>
        public long subjectUid { get; set; }
        
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime endTime { get; set; }

        /// <summary>
        /// 当前第几页
        /// </summary>
        public int curPage { get; set; }

        /// <summary>
        /// 页面数据条数
        /// </summary>
        public int pageSize { get; set; }
    }

    /// <summary>
    /// 查询持卡账户 充值/退款记录-响应模型(客户端中的模型使用的是openapi_sdk的返回结果模型)
    /// </summary>
    [Serializable]
    public class QuerySubjectBalanceChangeLogResponseModel : ApiResult
    {
        /// <summary>
        /// Paged balance-change records for one subject; this replaces whatever result the
        /// ApiResult base would otherwise carry.
        /// </summary>
        public QuerySubjectBalanceChangeLogResponseResult result { get; set; }
    }

    /// <summary>
    /// Paging envelope for the balance-change log. curPage and pageSize echo the request, and
    /// totalSize counts all matching rows, not just this page.
    /// </summary>
    [Serializable]
    public class QuerySubjectBalanceChangeLogResponseResult
    {
        /// <summary>
        /// The page number as returned by the server. Compare it with the requested curPage before
        /// merging pages.
        /// </summary>
        public int curPage { get; set; }

        public int pageSize { get; set; }

        /// <summary>
        /// The total number of matching records across all pages. Use it with pageSize to work out
        /// the page count, e.g. 45 records at 20 per page gives 3 pages.
        /// </summary>
        public int totalSize { get; set; }

        /// <summary>
        /// The records on this page only. The list may be empty or null when nothing matches the
        /// time range.
        /// </summary>
        public List<DebtSubjectBalanceChangeLogBo> result { get; set; }

    }

    /// <summary>
    /// 持卡账户余额变更记录BO
    /// </summary>
    [Serializable]
    public class DebtSubjectBalanceChangeLogBo
    {
        /// <summary>
        /// 余额变更之前的余额
        /// </summary>
        public decimal oldBalance { get; set; }

        /// <summary>
        /// 余额变更之后的余额
        /// </summary>
        public decimal newBalance { get; set; }

        /// <summary>
        /// 余额变更操作时间
        /// </summary>
        public DateTime datetime { get; set; }

        /// <summary>
        /// 余额变更值
        /// </summary>
        public decimal changeBalance { get; set; }

        /// <summary>
        /// 类型 1主体余额转入：2主体余额转出 3退款
        /// </summary>
        public int type { get;set; }

        /// <summary>
        /// 变更账户
        /// </summary>
        public string account { get; set; }

        /// <summary>
        /// 还款方式；类型为退款时，该字段有值
        /// </summary>
        public string refundPayMethod { get; set; }

        /// <summary>
        /// 还款方式code；假如type为退款，该字段可能有值。 =1 表示微信快捷；=2 表示工商银行线上；其他表示线下的各种方式
        /// </summary>
        public int refundPayMethodCode { get; set; }

        /// <summary>
        /// 退款详情uid
        /// </summary>
        public long relateUid { get; set; }

        /// <summary>
        /// 点阵笔支付并充值触发的支付充值结果
        /// </summary>
        public string payDeviceResult { get;set; }

        /// <summary>
        /// 充值退款状态；0-初始；1-已发起；2-失败；3-成功；4-取消；5-过期
        /// </summary>
        public int rechargeRefundStatus { get; set; }
    }
}
