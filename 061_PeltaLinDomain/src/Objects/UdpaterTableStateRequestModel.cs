namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 更新桌位状态请求模型
    /// </summary>
    public class UdpaterTableStateRequestModel : BaseApiModel
    {
        /// <summary>
        /// 桌号
        /// </summary>
        public string tableNo { get; set; }

        /// <summary>
        /// 桌位状态
        /// </summary>
        public OnlineTableState tableState { get; set; }

        /// <summary>
        /// 用餐人数
        /// </summary>
        public int? peopleCount { get; set; }
    }
}
