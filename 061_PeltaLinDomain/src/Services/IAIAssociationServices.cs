using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// AI product recognition at checkout. It covers mode updates, uploads of recognized nodes and
    /// product study.
    /// </summary>
    public interface IAIAssociationServices
    {
        /// <summary>
        /// 是否开通了AI，2.14.20新增网单数据上传联想识别，如果开通详细AI智能识别，则不开通不上传网单数据
        /// </summary>
        /// <returns></returns>
        bool IsOpenAI();



        /// <summary>
        /// 是否需要更新
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="isForce"></param>
        /// <returns></returns>
        bool ModeIsUpdate(ModeTypeEnum mode, out int isForce);

        /// <summary>
        /// 获得检测类型说明数据，直接用于UI显示
        /// </summary>
        /// <returns></returns>
        List<string> GetHistoryCheckInDetectModeList();

        /// <summary>
        /// 刷新AI检查识别成功的Product
        /// </summary>
        /// <param name="productNode">存储AIProduct数据</param>
        /// <param name="imageData">图片数据</param>
        /// <param name="isAIPlayVoice">AI提示商品是否播放语音</param>
        bool FreshAIClickNodeUploadData(AIProductEventArgs productNode, byte[] imageData, bool isAIPlayVoice);


        /// <summary>
        /// Teaches the product from the given bitmap. The bool reports whether the study call
        /// succeeded.
        /// </summary>
        bool AIProductStudy(Bitmap bitmap, Product p);
    }
}
