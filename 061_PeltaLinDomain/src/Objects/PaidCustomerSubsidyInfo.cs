using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using PeltaLin.Core.Json;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    #region 客户补贴余额查询响应

    /// <summary>
    /// 客户补贴余额查询响应
    /// </summary>
    [Serializable]
    public class CustomerSubsidyAmountStatitis
    {
        /// <summary>
        /// 服务端当前时间
        /// </summary>
        public DateTime? serverTime { get; set; }
        /// <summary>
        /// 客户补贴规则统计list
        /// </summary>
        public System.Collections.Generic.List<Subsidyamountstatitis> subsidyAmountStatitis { get; set; }
        /// <summary>
        /// 客户信息
        /// </summary>
        public Customerinfo customerInfo { get; set; }

    }
    /// <summary>
    /// 客户信息
    /// </summary>
    [Serializable]
    public class Customerinfo
    {
        /// <summary>
        /// The customer is identified by userId plus uid; the uid alone is not enough.
        /// </summary>
        public int customerUserId { get; set; }
        public long customerUid { get; set; }
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string customeName { get; set; }
        public int customerCategoryUid { get; set; }
        /// <summary>
        /// 额度补贴方式的总剩余补贴额度
        /// </summary>
        public decimal subsidyAmount { get; set; }
        public long departmentUid { get; set; }
        public string departmentName { get; set; }
    }

    /// <summary>
    /// 客户补贴规则统计list
    /// </summary>
    [Serializable]
    public class Subsidyamountstatitis
    {
        /// <summary>
        /// A rule is identified by userId plus uid, the same pair Subsidyrule keeps as userId and
        /// uid.
        /// </summary>
        public int subsidyRuleUserId { get; set; }
        public long subsidyRuleUid { get; set; }
        /// <summary>
        /// 服务端统计的已补贴金额
        /// </summary>
        public float subsidizedAmount { get; set; }
        /// <summary>
        /// 补贴方式补贴规则金额
        /// </summary>
        public float subsidyRuleSpecifyAmount { get; set; }
        /// <summary>
        /// 补贴类型：1次数2额度
        /// </summary>
        public int subsidyRuleType { get; set; }
        /// <summary>
        /// 补贴方式补贴规则名称
        /// </summary>
        public string subsidyRuleName { get; set; }
        /// <summary>
        /// 计算后的剩余补贴额度
        /// </summary>
        public float totalRemainsSubsidyAmount { get; set; }
        /// <summary>
        /// 订单结算后剩余的补贴额度
        /// </summary>
        public decimal remainsSubsidyAmount { get; set; }
        /// <summary>
        /// 统计开始时间
        /// </summary>
        public string statitisStartTime { get; set; }
        /// <summary>
        /// 统计结束时间
        /// </summary>
        public string statitisEndTime { get; set; }
        /// <summary>
        /// 餐类限制次数
        /// </summary>
        public Meallimittimes mealLimitTimes { get; set; }
        /// <summary>
        /// 补贴时间
        /// </summary>
        public DateTime subsidyDateTime { get; set; }
    }
    /// <summary>
    /// 餐类限制次数信息
    /// </summary>
    [Serializable]
    public class Meallimittimes
    {
        /// <summary>
        /// 补贴方式【餐类次数】 限制次数
        /// </summary>
        public int usageLimitTimes { get; set; }
        /// <summary>
        /// 补贴方式【餐类次数】 已用次数
        /// </summary>
        public int useTimes { get; set; }
        /// <summary>
        /// 补贴方式【餐类次数】 剩余次数
        /// </summary>
        public int remainTimes { get; set; }
        /// <summary>
        /// 补贴方式【餐类次数】 餐类类型
        /// </summary>
        public int mealType { get; set; }
    }
    #endregion
}
