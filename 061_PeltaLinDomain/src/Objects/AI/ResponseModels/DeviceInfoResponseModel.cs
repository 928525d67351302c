namespace PeltaLin.Domain.Objects.AI.ResponseModels
{
    /// <summary>
    /// Device details returned by the vision service.
    /// </summary>
    public class DeviceInfoResponseModel
    {
       /// <summary>
       /// 设备名称
       /// </summary>
        public string deviceName { get; set; }
        /// <summary>
        /// 设备版本
        /// </summary>
        public string edition { get; set; }
        /// <summary>
        /// 模型统一的设备userId
        /// </summary>
        public int baseDeviceUserId { get; set; }
        /// <summary>
        /// 模型统一的设备id
        /// </summary>
        public string baseDeviceId { get; set; }
        /// <summary>
        /// 模型统一的设备版本
        /// </summary>
        public string baseDeviceEdition { get; set; }
    }
}
