using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 保存用户地理位置请求
    /// </summary>
    [Serializable]
    public class SaveUserLocationRequestModel: BaseApiModel
    {
        /// <summary>
        /// 纬度
        /// </summary>
        public double latitude { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        public double longitude { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string address { get; set; }
    }
}
