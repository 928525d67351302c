/*
 * Declares the image-based AI service contract: request-model product lookup, learning a product
 * from an image buffer, drawing and editing recognised areas on images, and managing the model
 * file and engine. It extends the same IAIBaseServices and IBaseServices pair as
 * IAIProductServices. It repeats that contract's members, leaving out UploadImage, the byte-buffer
 * FindProduct and DetectProduct, so code written against this interface needs neither. Its bool
 * members return success and put failure text in msg.
 */
using System.Collections.Generic;
using System.Drawing;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IAIServices : IAIBaseServices, IBaseServices
    {       
        AIProductScanResponseModel FindProduct(AIProductScanRequestModel requestModel);      

        /// <summary>
        /// Hands back the recognised areas as well as msg, in the sequence type CheckProductInImage
        /// and ReselectProduct take.
        /// </summary>
        bool LearnProduct(Image baseImage, byte[] buffer, float xCoefficient, float yCoefficient, Product product, out string msg,
            out IEnumerable<ProductImageRecognitionResponseModel> productAreas);
        bool RemoveLearnProduct(string barcode,string id, out string msg);
        Image CheckProductInImage(Image source, IEnumerable<ProductImageRecognitionResponseModel> productAreas, bool drawCaption = true,
            bool drawReSelectimage = true, bool drawSolidBrush = true);

        Image CheckProductInImage(Image source, int width, int height,
            IEnumerable<ProductImageRecognitionResponseModel> productAreas, bool drawCaption = true, bool drawReSelectimage = true, bool drawSolidBrush = true);

        Image ReselectProduct(Image source, IEnumerable<ProductImageRecognitionResponseModel> productAreas,
            PeltaLin.Domain.Objects.ProductImageRecognitionResponseModel productArea, Product newProduct );
        /// <summary>
        /// Same as the overload above, but it also returns reSelectBytes, an out byte array, next
        /// to the redrawn image.
        /// </summary>
        Image ReselectProduct(Image source, IEnumerable<ProductImageRecognitionResponseModel> productAreas,
            PeltaLin.Domain.Objects.ProductImageRecognitionResponseModel productArea, Product newProduct, out byte[] reSelectBytes);

        Image RemoveProduct(Image source, ref IEnumerable<PeltaLin.Domain.Objects.ProductImageRecognitionResponseModel> productAreas, PeltaLin.Domain.Objects.ProductImageRecognitionResponseModel productArea);


        bool UpdateAIProductReplaceHistory(AIProductReplaceHistory aIProductReplaceHistroy);
        bool UpdateAIProductAddHistory(AIProductAddHistory aIProductReplaceHistroy);
        bool SetScore(float score, out string msg);
        bool UploadAiModel(out string msg);
        /// <summary>
        /// 服务端自动备份db
        /// </summary>
        bool AutoBackupAiModel();
        /// <summary>
        /// 收银机上传AI模型文件到AI工具
        /// </summary>
        bool UploadAiModelToAiTool(long uid, string deviceUid, out string msg);
        bool SyncAiModel();

        bool InitiAi(out string msg);

        bool GetYSCImgIds(out string msg);

        bool GetVersion(out string msg);

        bool GetBelongS(out string msg);

        bool ModifyGSZH(out string msg);

        bool GetRZFile(out string msg);

        bool UpdateModel(out string msg);

        bool ReBootAI(out string msg);
    }
}
