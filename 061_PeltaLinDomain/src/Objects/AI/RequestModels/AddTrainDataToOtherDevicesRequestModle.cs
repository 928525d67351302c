/*
 * Request body that adds training pictures for a device: deviceId picks the device, and picList
 * holds one PicList entry per picture with its model type, barcode and picture link.
 */
using System.Collections.Generic;
namespace PeltaLin.Domain.Objects.AI.RequestModels
{
    public class AddTrainDataToOtherDeivcesRequestModel : BaseApiModel
    {
        /// <summary>
        /// 机器id
        /// </summary>
        public string deviceId { get; set; }
        /// <summary>
        /// Each entry's modeltype uses one of the four codes listed on PicList.modeltype.
        /// </summary>
        public List<PicList> picList { get; set; }
    }

    public class PicList
    {
        /// <summary>
        /// 模型类型（0-商品模型，1-会员模型，2-商品模型+会员模型，3-检测增量模型）
        /// </summary>
        public int modeltype { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }
        /// <summary>
        /// 训练图片链接
        /// </summary>
        public string url { get; set; }
    }
}
