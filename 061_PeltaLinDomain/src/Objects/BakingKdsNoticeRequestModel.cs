using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 烘焙 kds 推送相关消息
    /// </summary>
    [Serializable]
    public class BakingKdsNoticeRequestModel:BaseApiModel
    {
        /// <summary>
        /// *若测试账号需绑定正式的厂商账号
        /// </summary>
        [JsonProperty("userId")]
        public int UserId { get; set; }

        /// <summary>
        /// *对用户id的补充，可通过此字段获得销售系统相关账户
        /// </summary>
        [JsonProperty("sourceUserId")]
        public int? SourceUserId { get; set; }

        /// <summary>
        /// *对单据业务类型区分。0 新开 1 在线预约， 2 维护
        /// </summary>
        [JsonProperty("noticeType")] 
        public int NoticeType { get; set; }=1;

        /// <summary>
        /// *消息类型。1 新单 2 催单 3 取消 4 改单
        /// </summary>
        [JsonProperty("orderNoticeType")]
        public int OrderNoticeType { get; set; } 

        /// <summary>
        /// * 业务单号
        /// </summary>
        [JsonProperty("orderId")] 
        public string OrderId { get; set; }

        /// <summary>
        /// * 单号。3 取消订单无需传入
        /// </summary>
        [JsonProperty("orderNo")] 
        public string OrderNo { get; set; }

        /// <summary>
        /// *烘焙订单类型。1 订单 2部分出品 3 现烤 4 现做
        /// </summary>
        [JsonProperty("billType")] 
        public int BillType { get; set; }=1;

        /// <summary>
        ///  *交部时间。整点的时间数据，eg 2023-05-12 14:00:00.  这里后台提供分钟对应数据方式(如 2023-05-12 14:00:00 等分钟需要后台来进行对应)
        /// </summary>
        [JsonProperty("expectTime")] 
        public string ExpectTime { get; set; }

        /// <summary>
        /// * 触发的时间点。默认即可（与厂商端的消息优先顺序有关）
        /// </summary>
        [JsonProperty("notifyDateTime")] 
        public string NotifyDateTime { get; set; }

        /// <summary>
        /// * kds 菜品内容信息
        /// </summary>
        [JsonProperty("content")] 
        public string Content { get; set; }

        /// <summary>
        /// * 标识哪条推送在30s内发送多次
        /// </summary>
        [JsonProperty("requestId")] 
        public string RequestId { get; set; }
    }
}
