using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// AI人脸识别离线计算棒请求模型
    /// </summary>
    public class AIFaceRequestModel
    {
        /// <summary>
        /// 请求id
        /// </summary>
        public string RequestId { get; set; }

        /// <summary>
        /// 图片数据，base64格式
        /// </summary>
        public string ImageBase64 { get; set; }
    }

    /// <summary>
    /// AI人脸识别离线计算棒特征提取请求模型
    /// </summary>
    public class AIFaceFeatureRequestModel
    {
        /// <summary>
        /// 需要的特征值
        /// </summary>
        public List<FeatureWithFaceID> FeatureWithFaceIDs { get; set; }
    }

    /// <summary>
    /// AI人脸识别离线计算棒响应模型
    /// </summary>
    public class AIFaceResponseModel
    {
        /// <summary>
        /// 数据正常返回
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// 错误号与提示信息
        /// </summary>
        public string Msg { get; set; }
    }

    /// <summary>
    /// AI人脸识别离线计算棒检测响应模型
    /// </summary>
    public class AIDetectResponseModel : AIFaceResponseModel
    {
        /// <summary>
        /// 返回人脸坐标结构体
        /// </summary>
        public List<FaceLocation> FaceLocation { get; set; }
    }

    /// <summary>
    /// AI人脸识别离线计算棒特征响应模型
    /// </summary>
    public class AIDetectFeatureResponseModel : AIFaceResponseModel
    {
        /// <summary>
        /// 设置返回人脸结构体
        /// </summary>
        public Face Face { get; set; }

        /// <summary>
        /// 人脸特征值带坐标结构体
        /// </summary>
        public FeatureWithLocation FeatureWithLocation { get; set; }
    }
}
