using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    // 预计备货救场通知
    [Serializable]
    public class PreparationNotice
    {
        // 用户id
        public long userId { get; set; }

        // 订单No
        public string orderNo { get; set; }

        // 通知信息
        public PreparationNoticeDTO remarkInfo { get; set; }
    }

    // 第二次修改通知
    [Serializable]
    public class DeliveryTimeUpdate
    {
        // 用户id
        public long userId { get; set; }

        // 订单No
        public string orderNo { get; set; }

        // 通知信息
        public DeliveryTimeUpdateDTO remarkInfo { get; set; }
    }

    // 订单备注通知
    [Serializable]
    public class CommentUpdate
    {
        // 用户id
        public long userId { get; set; }

        // 订单No
        public string orderNo { get; set; }

        // 通知信息
        public CommentUpdateDTO remarkInfo { get; set; }
    }

    // 备货通知信息
    [Serializable]
    public class PreparationNoticeDTO
    {
        // 订单No
        public string orderNo { get; set; }

        // 骑手预计到达时间
        public DateTime knightArriveTime { get; set; }

        // 预计开始烹饪时间
        public DateTime startCookingTime { get; set; }

        // 预计配送时间
        public DateTime deliverTime { get; set; }

        // 订单id
        public string orderId { get; set; }

        // 订单日序
        public string daySn { get; set; }

        // 提醒开始烹饪时间
        public DateTime remindStartCookingTime { get; set; }
    }

    // 送达修改时间通知信息
    [Serializable]
    public class DeliveryTimeUpdateDTO
    {
        // 订单id
        public long orderId { get; set; }

        // 历史预计送达时间
        public DateTime historyEstimateDeliveryTime { get; set; }

        // 预计送达时间
        public DateTime estimateDeliveryTime { get; set; }

        // 历史日序
        public string historyDaySn { get; set; }

        // 日序
        public string daySn { get; set; }
    }

    // 备注通知信息
    [Serializable]
    public class CommentUpdateDTO
    {
        // 订单id
        public long orderId { get; set; }

        // 老备注
        public string oldMemo { get; set; }

        // 新备注
        public string newMemo { get; set; }

        // 订单备注修改时间
        public DateTime modifyTime { get; set; }

        // 日序
        public string daySn { get; set; }

        // 日序 (the name some notices send it under; ThirdPartWebOrderSyncFilter reads either)
        public string daySeq { get; set; }
    }
}
