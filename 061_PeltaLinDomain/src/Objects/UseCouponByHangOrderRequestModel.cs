using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 挂单核销核销券请求
    /// </summary>   
    [System.Serializable]
    public class UseCouponByHangOrderRequestModel : BasePayApiModel
    {
        /// <summary>
        /// 券码21编码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        ///  挂单uid
        /// </summary>
        public long hangOrderUid { get; set; }
        /// <summary>
        /// 云会员uid
        /// </summary>
        public long? customerUid { get; set; }
        /// <summary>
        /// 每个编码的面值(单笔订单入账额度使用到的券面值)
        /// </summary>
        public decimal? codeAmount { get; set; }
        /// <summary>
        ///订单需要抵扣的总金额
        /// </summary>
        public decimal? deductionAmount { get; set; }

        /// <summary>
        ///   使用请求信息
        /// </summary>
        public List<CodeUseInfo> codeUseInfos { get; set; }
    }

    /// <summary>
    /// 使用核销券情况
    /// </summary>
    [System.Serializable]
    public class CodeUseInfo
    {
        /// <summary>
        /// 单次核销券情况 userId
        /// </summary>
        public long useUid { get; set; }
        /// <summary>
        /// 券码"01"开头B99 系统生成的按21编码 非01开头小于21位按当前编码生成
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 每个编码的面值(单笔订单入账额度使用到的券面值)
        /// </summary>
        public decimal codeAmount { get; set; }
        /// <summary>
        /// 订单需要抵扣的总金额
        /// </summary>
        public decimal deductionAmount { get; set; }

    }


    /// <summary>
    /// 请求响应
    /// </summary>
    public class UseCouponByHangOrderResponseItem
    {
        /// <summary>
        /// 0 成功 1 不成功
        /// </summary>		
        public int status { get; set; }
        /// <summary>
        /// 结果消息
        /// </summary>		
        public string resultMsg { get; set; }
        /// <summary>
        /// 21编码券码
        /// </summary>		
        public string code { get; set; }


    }


}
