/*
 * Declares the product-recognition contract a cashier client uses. It finds, detects and learns
 * products in image bytes, draws the recognised areas onto images, reselects or removes single
 * areas, and manages the AI model and engine through bool calls that put failure text in an out
 * msg. It extends IAIBaseServices and IBaseServices and repeats every member of IAIServices,
 * adding UploadImage, the byte-buffer FindProduct and DetectProduct. Recognised regions travel
 * between calls as ProductImageRecognitionResponseModel sequences, so a FindProduct or
 * DetectProduct result has the type CheckProductInImage, ReselectProduct and RemoveProduct take.
 */
using System.Collections.Generic;
using System.Drawing;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IAIProductServices : IAIBaseServices, IBaseServices
    {
        /// <summary>
        /// Takes three separate area lists, so the removed, replaced and added products for one
        /// collected image are passed apart rather than merged.
        /// </summary>
        void UploadImage(CollectAIImage collectAIImage, List<ProductImageRecognitionResponseModel> removeProductAreas, List<ProductImageRecognitionResponseModel> replaceProductAreas, List<ProductImageRecognitionResponseModel> addProductAreas);

        AIProductScanResponseModel FindProduct(AIProductScanRequestModel requestModel);
        /// <summary>
        /// Unlike DetectProduct, this takes a checkScore, and it sits after the out parameters, so
        /// positional calls must pass it last.
        /// </summary>
        bool FindProduct(byte[] buffer, float xCoefficient, float yCoefficient,
            out IEnumerable<ProductImageRecognitionResponseModel> productAreas, out string msg, float checkScore);

        bool DetectProduct(byte[] buffer, float xCoefficient, float yCoefficient,
            out IEnumerable<ProductImageRecognitionResponseModel> productAreas, out string msg);

        bool LearnProduct(Image baseImage, byte[] buffer, float xCoefficient, float yCoefficient, Product product, out string msg,
            out IEnumerable<ProductImageRecognitionResponseModel> productAreas);
        bool RemoveLearnProduct(string barcode,string id, out string msg);
        Image CheckProductInImage(Image source, IEnumerable<ProductImageRecognitionResponseModel> productAreas, bool drawCaption = true,
            bool drawReSelectimage = true, bool drawSolidBrush = true);

        Image CheckProductInImage(Image source, int width, int height,
            IEnumerable<ProductImageRecognitionResponseModel> productAreas, bool drawCaption = true, bool drawReSelectimage = true, bool drawSolidBrush = true);

        Image ReselectProduct(Image source, IEnumerable<ProductImageRecognitionResponseModel> productAreas,
            PeltaLin.Domain.Objects.ProductImageRecognitionResponseModel productArea, Product newProduct );
        Image ReselectProduct(Image source, IEnumerable<ProductImageRecognitionResponseModel> productAreas,
            PeltaLin.Domain.Objects.ProductImageRecognitionResponseModel productArea, Product newProduct, out byte[] reSelectBytes);

        /// <summary>
        /// productAreas is passed by ref, so the call can replace the caller's sequence reference
        /// and not only draw on the image.
        /// </summary>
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
