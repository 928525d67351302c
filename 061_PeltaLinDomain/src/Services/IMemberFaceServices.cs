using PeltaLin.Domain.Objects;
using System.Drawing;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 人脸会员服务
    /// </summary>
    public interface IMemberFaceServices : IBaseServices
    {
        /// <summary>
        /// 添加会员图片识别
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        int addCustomerImageRecognition(AddCustomerImageRecognitionRequestModel requestModel);

        /// <summary>
        /// 识别会员
        /// </summary>
        /// <param name="image"></param>
        /// <param name="customerUid"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        long ProcessStepFrame(Image image, long customerUid, out string msg);

        /// <summary>
        /// 判断画像里是否有人脸
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        bool DetectFace(Image image, out Image faceImage, out string msg);

        /// <summary>
        ///  根据从图片中检测到的人脸，查询会员
        /// </summary>
        /// <param name="faceImage"></param>
        /// <returns></returns>
        long GetCustomerUidFromFace(Image faceImage, out string msg);

        /// <summary>
        /// 是否配置了FACE模式
        /// </summary>
        /// <returns></returns>
        bool EnableConfigFace();

        /// <summary>
        /// 是否显示会员查找菜单
        /// </summary>
        /// <returns></returns>
        bool EnableShowMemberSearch();

        /// <summary>
        /// 加载配置
        /// </summary>
        void LoadConfig();
    }
}
