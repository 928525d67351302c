using PeltaLin.Infrastructure.Attributes;
using System;

namespace PeltaLin.Domain.Objects.Print
{
    /// <summary>
    /// 厨打记录状态
    /// </summary>
    public enum KdsSendState
    {
        /// <summary>
        /// 未启动
        /// </summary>
        [EnumDescription("未启动")]
        UnStarted = 0,
        /// <summary>
        /// 正常状态
        /// </summary>
        [EnumDescription("正在执行")]
        Normal = 1,
        /// <summary>
        /// 成功
        /// </summary>
        [EnumDescription("成功")]
        Success = 2,
        /// <summary>
        /// 失败
        /// </summary>
        [EnumDescription("失败")]
        Fail = 3,
        /// <summary>
        /// 重试
        /// </summary>
        [EnumDescription("正在重试")]
        Retry = 4,
        /// <summary>
        /// 正在打印
        /// </summary>
        [EnumDescription("正在打印")]
        Printing = 5,
        /// <summary>
        /// 忽略
        /// </summary>
        [EnumDescription("忽略")]
        Ignore = 6,
    }

    /// <summary>
    /// 厨打记录
    /// </summary>
    public class KdsHistory
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderSn { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 设备唯一编号
        /// </summary>
        public long? DeviceId { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 设备地址
        /// </summary>
        public string DeviceAddress { get; set; }
        /// <summary>
        /// 桌位号信息
        /// </summary>
        public string TableInfo { get; set; }
        /// <summary>
        /// 产品数量信息
        /// </summary>
        public string ProductInfo { get; set; }
        /// <summary>
        /// 点餐员信息
        /// </summary>
        public string CashierInfo { get; set; }
        /// <summary>
        /// 小票内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public KdsSendState Status { get; set; }
        /// <summary>
        /// 重试次数
        /// </summary>
        public int TryCounter { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 添加错误消息
        /// </summary>
        /// <param name="message"></param>
        public void AddMessage(string message)
        {
            // Null and empty both count as no prior error, so the first message is stored alone.
            // Later calls append with a "; " separator, so "timeout" then "offline" gives
            // "timeout; offline". The log only grows here and is never trimmed, and a null message
            // still adds a separator.
            if (string.IsNullOrEmpty(ErrorMessage))
                ErrorMessage = message;
            else
                ErrorMessage = $"{ErrorMessage}; {message}";
        }
    }
}
