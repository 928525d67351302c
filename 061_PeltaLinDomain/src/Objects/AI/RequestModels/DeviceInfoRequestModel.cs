namespace PeltaLin.Domain.Objects.AI.RequestModels
{
    /// <summary>
    /// 设备参数上传接口参数
    /// </summary>
    public class DeviceInfoRequestModel : BaseApiModel
    {
        /// <summary>
        /// 设备id
        /// </summary>
        public string deviceId { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName { get; set; }
        /// <summary>
        /// 模型类型（0-商品，1-会员）
        /// </summary>
        public string modelType { get; set; }
    }
}
