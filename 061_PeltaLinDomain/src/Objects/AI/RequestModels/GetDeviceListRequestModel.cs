using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.AI.RequestModels
{
    /// <summary>
    /// userId is an int here, while the response uses a string.
    /// </summary>
    public class GetDeviceListRequestModel
    {
        /// <summary>
        /// 账户下所有柚子id
        /// </summary>
        public int userId { get; set; }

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
    /// Same name as the ResponseModels class, so files that import both namespaces need a qualified
    /// name.
    /// </summary>
    public class Picturecount
    {
        /// <summary>
        /// 模型类型（0-商品，1-会员）
        /// </summary>
        public int modelType { get; set; }
        /// <summary>
        /// 图片数量
        /// </summary>
        public int pictureCount { get; set; }
    }
}
