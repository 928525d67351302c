using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 通知备菜数据
    /// </summary>
    [Serializable]
    public class MealNoticeNotification
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo { get; set; }
    }
}
