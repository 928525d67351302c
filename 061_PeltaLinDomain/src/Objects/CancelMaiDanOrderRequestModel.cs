namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 买单取消请求体
    /// </summary>
    public class CancelMaiDanOrderRequestModel : BaseApiModel
    {
        /// <summary>
        /// 该买单对应的订单Uid
        /// </summary>
        public string localOrderNo { get; set; }
    }
}
