using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    #region API 接口
    /// <summary>
    /// Payload for uploading one member face. channel and thirdPartyType are preset for this
    /// client.
    /// </summary>
    public class SaveFeatureRequestModel
    {
        /// <summary>
        /// 会员平台人脸库版本号
        /// </summary>
        public string faceLibVersion { get; set; }

        /// <summary>
        /// 收银台平台客户端人脸库版本
        /// </summary>
        public string platformFaceLibVersion { get; set; }

        /// <summary>
        /// 请求渠道
        /// </summary>
        public string channel { get; set; } = "PC";

        /// <summary>
        /// 第三方类型，收银台客户端程序的唯一标记
        /// </summary>
        public string thirdPartyType { get; set; } = "PELTALIN_AI_OFFLINE";

        /// <summary>
        /// 是否设为会员默认头像
        /// </summary>
        public bool useForCustomerAvatar { get; set; }
        
        /// <summary>
        /// 会员客户端唯一标识
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 照片文件。二进制图片数据，转成  new BinaryReader(new MemoryStream(imageFile)); 读取
        /// </summary>
        public byte[] imageFile { get; set; }

        /// <summary>
        /// 人脸特征点
        /// </summary>
        public string faceFeature { get; set; }
    }

    public class SaveFeatureResponseModel {
        public string result { get; set; }
    }

    /// <summary>
    /// Paged query for face records changed since lastQueryTime, 100 records per page unless set
    /// otherwise.
    /// </summary>
    public class QueryFaceDataRequestModel
    {

        /// <summary>
        /// 会员平台人脸库版本号
        /// </summary>
        public string faceLibVersion { get; set; }

        /// <summary>
        /// 收银台平台客户端人脸库版本
        /// </summary>
        public string platformFaceLibVersion { get; set; }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int curPage { get; set; }

        /// <summary>
        /// 每页大小
        /// </summary>
        public int pageSize { get; set; } = 100;

        /// <summary>
        /// 第三方类型，收银台客户端程序的唯一标记
        /// </summary>
        public string thirdPartyType { get; set; } = "PELTALIN_AI_OFFLINE";

        /// <summary>
        /// 上次更新时间
        /// </summary>
        public string lastQueryTime { get; set; }
    }

    /// <summary>
    /// Paged result. totalSize together with pageSize tells how many pages remain.
    /// </summary>
    public class QueryFaceDataResponse : ApiResult
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        public int curPage { get; set; }

        /// <summary>
        /// 每页大小
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// 平台记录总量
        /// </summary>
        public int totalSize { get; set; }

        /// <summary>
        /// 会员人脸数据列表
        /// </summary>
        public List<CustomerFaceOfflineInfo> result { get; set; }
    }
    #endregion
}
