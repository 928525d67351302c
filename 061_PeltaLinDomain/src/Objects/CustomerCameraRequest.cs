/*
 * A request that adds to BaseApiModel's members a customer uid and a list of camera settings; each
 * setting holds a camera URI and a nullable expiry, so a setting may have no expiry at all.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerCameraRequest : BaseApiModel
    {
        /// <summary>
        /// 会员uid
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 设置
        /// </summary>
        public List<CameraSetting> cameraSettings { get; set; }
    }

    [Serializable]
    public class CameraSetting
    {
        /// <summary>
        /// 摄像头uri地址
        /// </summary>
        public string cameraUri { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime? expiredDateTime { get; set; }

    }
}
