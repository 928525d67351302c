using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 用户地理位置
    /// </summary>
    [Serializable]
    public class UserLocation
    {
        /// <summary>
        /// 用户id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 纬度
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// 准确度
        /// </summary>
        public int Precise { get; set; }

        /// <summary>
        /// 可信度
        /// </summary>
        public int Confidence { get; set; }

    }
}
