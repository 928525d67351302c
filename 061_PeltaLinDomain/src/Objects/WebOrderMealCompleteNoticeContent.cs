/*
 * Shape of a web order meal-call notice read from JSON: the user, the order number, and a remark
 * block with the source, day sequence, numeric status and status text.
 */
using System;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 网络订单叫餐通知内容
    /// </summary>
    [Serializable]
    public class WebOrderMealCompleteNoticeContent
    {
        public long userId { get; set; }
        public string orderNo { get; set; }
        public WebOrderMealCompleteNoticeInfo remarkInfo { get; set; }
    }

    /// <summary>
    /// 网络订单叫餐通知备注信息
    /// </summary>
    [Serializable]
    public class WebOrderMealCompleteNoticeInfo
    {
        public string orderSource { get; set; }
        public string orderSourceKey { get; set; }
        public string daySeq { get; set; }
        /// <summary>
        /// WebOrderMealCompleteStatusPolicy treats status 1 as meal completed.
        /// </summary>
        public int status { get; set; }
        public string statusDesc { get; set; }
    }
}
