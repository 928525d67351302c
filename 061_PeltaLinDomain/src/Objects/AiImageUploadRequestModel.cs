/*
 * Describes one AI image to upload: its barcode, image id, feature string and the operation type
 * listed on operateType.
 */
namespace PeltaLin.Domain.Objects
{
    public class AiImageUploadRequestModel : BaseApiModel
    {
        public string barcode { get; set; }

        public string imageId { get; set; }

        public string feature { get; set; }

        /// <summary>
        /// 操作类型(1维护半自动,2维护全自动，3新加商品半自动，4新加商品全自动，5学习中心导入手动，6学习中心导入半自动，7学习中心导入全自动)
        /// </summary>
        public int operateType { get; set; }
    }
}
