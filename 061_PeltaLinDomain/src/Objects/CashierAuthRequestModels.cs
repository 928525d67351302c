namespace PeltaLin.Domain.Objects
{
    using System;
    /// <summary>
    /// 申请收银员权限
    /// </summary>
    public class CashierAuthRequestModel: BaseApiModel
    {
        /// <summary>
        /// 批次号
        /// </summary>
        public string AuthBatchNo { get; set; }

        /// <summary>
        /// 权限编号
        /// </summary>
        public long CashierAuthUid { get; set; }

        /// <summary>
        /// 请求授权收银员
        /// </summary>
        public long RequestCashierUid { get; set; }

        /// <summary>
        /// 请求授权消息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Caption { get; set; }
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// 授权涉及的商品（赠送商品授权时）
        /// </summary>
        public long? ProductUId { get; set; }
        /// <summary>
        /// 联合审批的收银员工号
        /// </summary>
        public string[] JointApprovalCashierJobNumbers { get; set; }

        /// <summary>
        /// 是否直接授权
        /// </summary>
        public bool DirectSent { get; set; }

        /// <summary>
        /// 申请的折扣率
        /// </summary>
        public decimal? RequestDiscountRate { get; set; }

        /// <summary>
        /// 申请的折扣金额
        /// </summary>
        public decimal? RequestDiscountAmount { get; set; }

        /// <summary>
        /// 自定义抹零收款代码
        /// </summary>
        public int? CustomPayCode { get; set; }

        /// <summary>
        /// 自定义抹零促销方案
        /// </summary>
        public long? CustomCouponPromotionRuleUid { get; set; }

        /// <summary>
        /// 权限验证项
        /// </summary>
        public CashierAuthVerify CashierAuthVerify { get; set; }
    }

    #region 访问授权服务

    /// <summary>
    /// 访问授权服务停止授权
    /// </summary>
    public class StopCashierAuthRequestModel: BaseApiModel
    {
        /// <summary>
        /// 批次号
        /// </summary>
        public string AuthBatchNo { get; set; }
    }

    #endregion

    #region 访问授权服务

    /// <summary>
    /// 访问授权服务查询授权结果
    /// </summary>
    public class QueryAuthResultRequestModel : BaseApiModel
    {
        /// <summary>
        /// 批次号
        /// </summary>
        public string AuthBatchNo { get; set; }
    }

    #endregion
}
