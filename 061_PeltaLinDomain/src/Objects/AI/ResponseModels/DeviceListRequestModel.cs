using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.AI.ResponseModels
{
    /// <summary>
    /// Filters the device list by sub-account.
    /// </summary>
    public class DeviceListRequestModel : BaseApiModel
    {
        /// <summary>
        /// 子账号
        /// </summary>
        public string subAccount { get; set; }
    }

    public class GetDeviceListResponseModel
    {
        /// <summary>
        /// 用户userId
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 设备id
        /// </summary>
        public string deviceId { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName { get; set; }
        /// <summary>
        /// 设备版本号
        /// </summary>
        public string edition { get; set; }
        /// <summary>
        /// 模型数量
        /// </summary>
        public List<Picturecount> pictureCounts { get; set; }
    }

    /// <summary>
    /// modelType is a string here; the like-named class in RequestModels uses an int.
    /// </summary>
    public class Picturecount
    {
        /// <summary>
        /// 模型类型（0-商品，1-会员）
        /// </summary>
        public string modelType { get; set; }
        /// <summary>
        /// 图片数量
        /// </summary>
        public int pictureCount { get; set; }
    }
}
