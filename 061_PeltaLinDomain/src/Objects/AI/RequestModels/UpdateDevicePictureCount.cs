namespace PeltaLin.Domain.Objects.AI.RequestModels
{
    /// <summary>
    /// Reports a picture count for one device and model type.
    /// </summary>
    public class UpdateDevicePictureCount : BaseApiModel
    {
        /// <summary>
        /// 设备id
        /// </summary>
        public string deviceId { get; set; }
        /// <summary>
        /// 模型类型（0-商品，1-会员）
        /// </summary>
        public string modelType { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int pictureCount { get; set; }
    }
}
