using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询集合点叫号完成状态返回
    /// </summary>
    [Serializable]
    public class OrderMealCompleteInfoResponseModel : ApiResult
    {
        /// <summary>
        /// 返回参数
        /// </summary>
        public OrderMealCompleteInfo result { get; set; }
    }
    /// <summary>
    /// One order's call-number state at a pickup point, with the scheduled job that drives it.
    /// </summary>
    [Serializable]
    public class OrderMealCompleteInfo
    {   
        /// <summary>
        /// 小程序订单编号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 订单来源
        /// </summary>
        public string orderSource { get; set; }
        /// <summary>
        /// 订单来源主键
        /// </summary>
        public string orderSourceKey { get; set; }
        /// <summary>
        /// 取餐号
        /// </summary>
        public string daySeq { get; set; }
        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime orderTime { get; set; }
        /// <summary>
        /// 集合点叫号静态信息类
        /// </summary>
        public MealCompleteJob mealCompleteJob { get; set; }
    }
  

    /// <summary>
    /// 集合点叫号静态信息类
    /// </summary>
    [Serializable]
    public class MealCompleteJob
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 商户id
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 小程序订单编号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 计划时间
        /// </summary>
        public DateTime scheduledDateTime { get; set; }
        /// <summary>
        /// 系统更新时间
        /// </summary>
        public DateTime sysUpdateTime { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 订单来源
        /// </summary>
        public string orderSource { get; set; }
        /// <summary>
        /// 返回内容
        /// </summary>
        public string errorMsg { get; set; }
    }


}
